/*
 * Enemy that wanders on screen for a set time, then flees off screen and is despawned. Init
 * restores the base speed and starts ShowTime, which keeps the Stay state for
 * escapeValues.timeBeforeLeave seconds and attaches a bye effect half a second before switching to
 * Leave. Each frame, GetInput feeds input with either the wandering direction from normalBehaviour
 * or a straight flight away from the player.
 */
using UnityEngine;
using System.Collections;

public class RareEnemyController : EnemyController {


    [System.Serializable]
    public struct Escape {
       public float timeBeforeLeave;
       public float minDistance;
       public float escapeSpeed;
    }
    [SerializeField]
    Escape escapeValues = new Escape();

    float escapeDir;
    State currentState = State.Stay;

    Vector3 targetPos = Vector3.zero;
    /// <summary>
    /// Sentinel meaning there is no current target; normalBehaviour picks a new one whenever
    /// targetPos equals it.
    /// </summary>
    Vector3 invalidPos = new Vector3(0f, 0f, -1000f);
    float lastTargetTime = 0f;

    [SerializeField]
    GameObject byeEffect;
    float initialMoveSpeed;
    GameObject byeInstance;

    void Awake() {
        base.Awake();
        // Captured once so that Init can undo the Leave speed boost instead of letting it stack.
        initialMoveSpeed = moveSpeed;
        invalidPos = new Vector3(0f, 0f, -1000f);
    }

    public override void Init() {
        base.Init();
        moveSpeed = initialMoveSpeed;
        // Random sign of -1 or 1; Mathf.Sign returns 1 for 0.
        escapeDir = Mathf.Sign(Random.Range(-1f, 1f));

        // Removes an effect left from an earlier run when Init is called again on the same object.
        if (byeInstance != null) {
            Destroy(byeInstance);
            byeInstance = null;
        }
        
        StartCoroutine(ShowTime());
    }


    IEnumerator ShowTime() {
        currentState = State.Stay;
        // The effect appears 0.5 s before leaving, so Leave starts timeBeforeLeave seconds after
        // Init; e.g. 5 shows the effect at 4.5 s.
        yield return new WaitForSec(escapeValues.timeBeforeLeave - 0.5f);
        GameObject bye = Instantiate(byeEffect, Vector3.zero, Quaternion.identity) as GameObject;
        bye.transform.parent = transform;
        // Offsets the effect up and to the left by spriteExtent / 100 in local units.
        bye.transform.localPosition = new Vector3(-spriteExtent / 100f, spriteExtent / 100f, 0f);
        byeInstance = bye;
        yield return new WaitForSec(0.5f);
        currentState = State.Leave;
    }


    /// <summary>
    /// Picks a random screen point within range of the current screen position, kept away from the
    /// edges, and converts it back to world space.
    /// </summary>
    Vector3 GetRandomPosInRange(float range) {
        Vector3 pos = Singleton<UIManager>.Instance.WorldToScreen(transform.position);
        float x1 = pos.x - range;
        float y1 = pos.y - range;
        float x2 = pos.x + range;
        float y2 = pos.y + range;

        // Low edges under 2×spriteExtent become spriteExtent, and high edges are capped at the
        // reference size minus 2×spriteExtent; e.g. extent 50, screen x 200 and range 300 give x1
        // -100, set to 50, and x2 500 when the width is at least 600.
        if (x1 < spriteExtent * 2f) {
            x1 = spriteExtent;    
        }
        if (y1 < spriteExtent * 2f) {
            y1 = spriteExtent;
        }
        if (x2 > Singleton<UIManager>.Instance.referenceWidth - spriteExtent * 2f) {
            x2 = Singleton<UIManager>.Instance.referenceWidth - spriteExtent * 2f;
        }
        if (y2 > Singleton<UIManager>.Instance.referenceHeight - spriteExtent * 2f) {
            y2 = Singleton<UIManager>.Instance.referenceHeight - spriteExtent * 2f;
        }
        float x = Random.Range(x1, x2);
        float y = Random.Range(y1, y2);
        Vector3 pos2 = new Vector3(x, y, 0f);

        return Singleton<UIManager>.Instance.ScreenToWorld(pos2);
    }

    Vector3 normalBehaviour() {
        if (targetPos == invalidPos) {
            targetPos = GetRandomPosInRange(300f);
            lastTargetTime = Time.time;
        }
        Vector3 dir = (targetPos - transform.position);
        float deltaTime = Time.time - lastTargetTime;
        // A target is kept for at least 1 s, then dropped when within about 1.73 units (squared
        // distance under 3) or after 5 s, so the next call picks a new one.
        if (deltaTime > 1f) {
            if (dir.sqrMagnitude < 3f || deltaTime >= 5f) {
                targetPos = invalidPos;
            }
        }

        // Flees when the player is within about 3.16 units (squared distance under 10).
        bool escape = (transform.position - player.transform.position).sqrMagnitude < 10f;

        Vector3 viewPos = Singleton<UIManager>.Instance.WorldToScreen(transform.position);
        // Fleeing is suppressed while the enemy is inside the edge margin, so it keeps heading for
        // its in-bounds target instead of being pushed further out.
        if (viewPos.x < 0f + spriteExtent * 2f || viewPos.y < 0f + spriteExtent * 2f
            || viewPos.x > Singleton<UIManager>.Instance.referenceWidth - spriteExtent * 2f || viewPos.y > Singleton<UIManager>.Instance.referenceHeight - spriteExtent * 2f)
        {
            escape = false;
        }


        if (escape) {
            dir = (transform.position - player.transform.position).normalized;
        }

        // A zero dir stays zero after normalizing, so standing exactly on the target gives no
        // movement.
        return dir.normalized * moveSpeed;
    }

    protected override void GetInput() {
        if (currentState == State.Stay) {
            Vector3 dir = normalBehaviour();
            // Per-axis smoothing by rotationSpeed turns the heading gradually; input then eases
            // toward it at a factor of 30 per second, and Lerp clamps that factor to 1 on slow
            // frames.
            dir.x = Mathf.Lerp(lastDirection.x, dir.x, Time.deltaTime * rotationSpeed);
            dir.y = Mathf.Lerp(lastDirection.y, dir.y, Time.deltaTime * rotationSpeed);
            dir.z = 0f;
            input = Vector3.Lerp(lastDirection, dir, Time.deltaTime * 30f);
            lastDirection = dir;
        }
        else if (currentState == State.Leave) {
            // Assigned from the saved base speed, so repeating this every frame keeps the speed at
            // base + 2 rather than growing.
            moveSpeed = initialMoveSpeed + 2f;

            Vector3 dir = (transform.position - player.transform.position).normalized;
            input = Vector3.Lerp(lastDirection, dir, Time.deltaTime * 30f);
            lastDirection = dir;

            Vector3 viewPos = Singleton<UIManager>.Instance.WorldToScreen(transform.position);
            // Despawns only once the enemy is a full 2×spriteExtent beyond a screen edge, so it
            // has left view before it vanishes.
            if (viewPos.x < 0f - spriteExtent * 2f || viewPos.y < 0f - spriteExtent * 2f 
                || viewPos.x > Singleton<UIManager>.Instance.referenceWidth + spriteExtent * 2f || viewPos.y > Singleton<UIManager>.Instance.referenceHeight + spriteExtent * 2f)
            {
                Singleton<GameManager>.Instance.spawner.DespawnEnemy(this);
            }
        }
    }

    enum State {
        Stay,
        Leave
    }
}
