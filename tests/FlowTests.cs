using System.Linq;
using UnityEngine;
using Xunit;

public class FlowTests
{
	[Fact]
	public void BootLoadsTheGameAndFadesAway()
	{
		Play.Start("Boot");
		Play.Do("wait 1.5");
		Assert.False(BootLoader.initialized == false && Engine.Objects.Any(o => o.name == "GameManager"));
		Play.Do("wait 2.5");
		Assert.True(BootLoader.initialized);
		Assert.DoesNotContain(Engine.Objects, o => o.name == "Boot");
		Assert.True(Play.Shown("TitlePanel/Play"));
		Assert.Equal(GameState.TITLE, Play.GM.state);
	}
}
