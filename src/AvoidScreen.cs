/*
 * Computes a 16:9 band centred vertically on screen, once: height from screen width, top and
 * bottom half that height either side of the middle.
 */
using UnityEngine;

public static class AvoidScreen
{
	public static	int	height
	{
		get
		{
			// Zero marks an uncached value; once computed it never changes. For example, width
			// 1920 gives height 1080.
			if (_height == 0)
			{
				_height = (int)(9f/16f * Screen.width);
			}
			return _height;
		}
	}

	public	static int	top
	{
		get
		{
			if (_top == 0)
			{
				_top = Screen.height/2 + height/2;
			}
			return _top;
		}

	}

	public	static int	bottom
	{
		get
		{
			if (_bottom == 0)
			{
				_bottom = Screen.height/2 - height/2;
			}
			return _bottom;
		}
		
	}

	static int	_top;
	static int	_bottom;

	static	int	_height = 0;
}
