/*
 * Moves a goalkeeper along the z axis, blocks balls and reacts to the freeze and fireball skills,
 * driven by Game_Manager events. Wander runs on GameStartEvent, swinging the keeper with a sine
 * wave across a z band or, for the main keeper once a ball enters its trigger, moving it straight
 * toward the ball's z. Collisions with the ball play hit effects according to Game_Manager's
 * active skill, and a fireball hit makes Update pin the keeper to the ball. Reset restores
 * position and per-round state, FreshStart also undoes speed raises, and win, lose and freezing
 * stop movement through moveEnabled.
 */
using UnityEngine;

/// <summary>
/// Guarantees the AudioSource that the hit handlers fetch with GetComponent.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Goalkeeper : MonoBehaviour
{
    [SerializeField]
    public enum Moveflag
    {
        /// <summary>
        /// Stored as int in moveFlag and passed to Goalkeeper_Animation.PlayAnimation.
        /// </summary>
        LEFT = 1,
        RIGHT = 2,
        NONE = 3
    }

    #region Private Data
    private Game_Manager gameManager;
    private Player_Health playerHealth;
    private Vector3 pos1;
    private Vector3 pos2;
    private bool startWandering;
    private float timer;
    private GameObject player;
    private Goalkeeper_Animation goalkeeperAnimation;
    private bool isBlocking;
    private int moveFlag;
    private bool speedup;
    /// <summary>
    /// Distance to the ball when it entered the trigger; above 3 switches blocking to catchSpeed.
    /// </summary>
    private float distance;
    /// <summary>
    /// Ball's z at trigger entry, which the main keeper moves toward while blocking.
    /// </summary>
    private float targetZ;
    [SerializeField]
    private bool isMainGoalkeeper;
    #endregion

    #region Public Data
    public float moveSpeed = 0.8f;
    public float catchSpeed = 2f;
    public float minDistance = 2.8f;
    public float maxDistance = 8.5f;
    public float initialSpeed;
    public bool moveEnabled = true;
    public bool canCatchBall = true;
    public AudioClip gruntFX;
    public GameObject iceCube;
    #endregion
    #region Private Methods
    private float minSpeed;
    private float minCatchSpeed;
    private Vector3 initialPos;
    private Quaternion initialRotation;
    private Rigidbody myRigidbody;
    public GameObject targetFollow;
    private float variance;
    private bool readjustPos;
    public bool hitByBall;
    private bool reset = true;
    private void OnEnable()
    {

        // Initialize runs on every enable, so initialPos, initialRotation and the speed baselines
        // are recaptured from the keeper's state at that moment.
        Initialize();

        moveEnabled = true;

        gameManager.ResetEvent += new Game_Manager.GeneralEventHandler(Reset);
        gameManager.FreshStartEvent += new Game_Manager.GeneralEventHandler(FreshStart);

        // Win and loss both stop movement through setControlValuesShootBall.
        gameManager.LoseEvent += new Game_Manager.GeneralEventHandler(setControlValuesShootBall);
        gameManager.WinEvent += new Game_Manager.GeneralEventHandler(setControlValuesShootBall);
        // Wander advances by Time.deltaTime per call, so the keeper moves only as often as this
        // event is raised.
        gameManager.GameStartEvent += new Game_Manager.GeneralEventHandler(Wander);
    }
    private void OnDisable()
    {
        gameManager.ResetEvent -= new Game_Manager.GeneralEventHandler(Reset);
        gameManager.FreshStartEvent -= new Game_Manager.GeneralEventHandler(FreshStart);

        gameManager.LoseEvent -= new Game_Manager.GeneralEventHandler(setControlValuesShootBall);
        gameManager.WinEvent -= new Game_Manager.GeneralEventHandler(setControlValuesShootBall);
        gameManager.GameStartEvent -= new Game_Manager.GeneralEventHandler(Wander);
    }
    private void Initialize()
    {
        if (gameManager == null)
        {
            gameManager = Game_Manager.Instance;
        }
        
        if (playerHealth == null)
        {
            playerHealth = Player_Health.Instance;
        }

        // Searched by name only while player is null.
        if (player == null) { player = GameObject.Find("Player"); }

        goalkeeperAnimation = gameObject.GetComponent<Goalkeeper_Animation>();

        // initialSpeed grows through RaiseMoveSpeed, while minSpeed and minCatchSpeed keep the
        // starting values so that FreshStart can restore them.
        initialSpeed = moveSpeed;
        minSpeed = initialSpeed;
        minCatchSpeed = catchSpeed;

        initialPos = gameObject.transform.position;
        initialRotation = gameObject.transform.rotation;

        myRigidbody = GetComponent<Rigidbody>();
    }

    private void Reset()
    {

        // Clearing velocities keeps physics from carrying the keeper away after it is
        // repositioned.
        myRigidbody.velocity = new Vector3(0, 0, 0);
        myRigidbody.angularVelocity = new Vector3(0, 0, 0);

        transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));

        transform.position = initialPos;
        transform.rotation = initialRotation;

        // Putting the main keeper at the player's z and zeroing timer starts the swing mid-band:
        // sin(0) = 0 gives Lerp factor 0.5, the centre of the band around the player.
        if (isMainGoalkeeper)
        {
            gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, player.transform.position.z);
            timer = 0;
        }
        // Keeps any raise from RaiseMoveSpeed; only FreshStart drops back to the starting speed.
        moveSpeed = initialSpeed;
        speedup = false;
        // Clearing targetFollow stops Update from pinning the keeper to a fireball.
        targetFollow = null;
        moveEnabled = true;
        moveFlag = (int)Moveflag.NONE;
        isBlocking = false;
        hitByBall = false;
        if (iceCube != null)
        {
            iceCube.SetActive(false);
        }
        MaterialChange();
    }

    private void FreshStart ()
    {
        // Restores the starting speeds captured in Initialize, undoing RaiseMoveSpeed and
        // RaiseCatchSpeed.
        moveSpeed = minSpeed;
        initialSpeed = minSpeed;
        catchSpeed = minCatchSpeed;
    }

    private void MaterialChange()
    {
    }

    #endregion

    #region Public Methods
    private void Wander()
    {
        // Returning before timer advances pauses the sine phase while frozen or stopped.
        if (!moveEnabled || gameManager.isGameOver) { return; }

        timer += Time.deltaTime;

        float prevPos = transform.position.z;
        float playerPos = player.transform.position.z;

        float minZ = 0, maxZ = 0;
        var padding = 1.5f;
                
        // The main keeper swings within ±1.5 of the player's z, clamped on the player's side; e.g.
        // player z 8 gives 6.5 to 9.5, with maxZ cut to 8.5. Player z 0 takes neither clamp.
        if (isMainGoalkeeper)
        {
            minZ = playerPos - padding;
            maxZ = playerPos + padding;
                        
            if (playerPos < 0)
            {
                if (minZ < minDistance) minZ = minDistance;
            }
            else if (playerPos > 0)
            {
                if (maxZ > maxDistance) maxZ = maxDistance;
            }
        }
        else
        {
            minZ = minDistance;
            maxZ = maxDistance;
        }

        // isBlocking and speedup are cleared only by Reset, so once a ball enters the trigger the
        // keeper keeps heading for targetZ until the next round.
        if (isBlocking && isMainGoalkeeper)
        {
            if (distance > 3)
            {
                speedup = true;
            }

            if (speedup)
            {
                moveSpeed = catchSpeed;
            }
            else
            {
                moveSpeed = initialSpeed;
            }
            pos1 = transform.position;
            pos2 = new Vector3(transform.position.x, transform.position.y, targetZ);

            // MoveTowards steps at most moveSpeed units per second and stops exactly on targetZ
            // without overshooting.
            transform.position = Vector3.MoveTowards(pos1, pos2, Time.deltaTime * moveSpeed);
        }
        else
        {
            moveSpeed = initialSpeed;
            pos1 = new Vector3(transform.position.x, transform.position.y, minZ);
            pos2 = new Vector3(transform.position.x, transform.position.y, maxZ);
            // Maps sin into 0..1 so that the keeper swings between minZ and maxZ. At
            // moveSpeed 0.8, one full swing takes 2π/0.8 ≈ 7.85 s of timer.
            transform.position = Vector3.Lerp(pos1, pos2, (Mathf.Sin(moveSpeed * timer) + 1.0f) / 2.0f);
        }

        // The sign of this frame's z change picks the animation direction; z going from 5.0 to 4.9
        // gives LEFT.
        var deltaZ = transform.position.z - prevPos;

        if (deltaZ < 0)
        {
            moveFlag = (int)Moveflag.LEFT;
        } else if (deltaZ > 0)
        {
            moveFlag = (int)Moveflag.RIGHT;
        } else
        {
            moveFlag = (int)Moveflag.NONE;
        }
        PlayAnimation();
    }
    private void PlayAnimation()
    {
        if (!moveEnabled) { return; }
        goalkeeperAnimation.PlayAnimation(moveFlag, isBlocking);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only the main keeper reacts, and only while allowed to move; a later trigger overwrites
        // the recorded ball position.
        if (other.gameObject.tag == "Ball" && moveEnabled && isMainGoalkeeper)
        {
            isBlocking = true;
            distance = Vector3.Distance(transform.position, other.transform.position);
            targetZ = other.gameObject.transform.position.z;
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "Ball")
        {
            // Freeze delays the hit by 0.1 s through Invoke, which looks the method up by name, so
            // renaming HitForFrozen breaks it.
            switch (gameManager.activeSkill)
            {
                case MG.Enum.ActiveSkill.None:
                    goalkeeperAnimation.EnableAnim();
                    goalkeeperAnimation.PlayHit();
                    GetComponent<AudioSource>().PlayOneShot(gruntFX, 1f);
                    break;
                case MG.Enum.ActiveSkill.Freeze:
                    Invoke("HitForFrozen", 0.1f);
                    break;
                case MG.Enum.ActiveSkill.Fireball:
                    goalkeeperAnimation.EnableAnim();
                    GetComponent<AudioSource>().PlayOneShot(gruntFX, 1f);
                    // Update then moves the keeper along with this ball every frame.
                    targetFollow = other.gameObject;
                    break;
            }
        }
    }

    private void HitForFrozen ()
    {
        goalkeeperAnimation.EnableAnim();
        goalkeeperAnimation.PlayHit();
        GetComponent<AudioSource>().PlayOneShot(gruntFX, 1f);
    }

    private bool isPaused;
    
    private void Update()
    {
        if (isPaused)
        {
            return;
        }
        // Runs even while moveEnabled is false, so a frozen or stopped keeper still follows a
        // fireball; y is forced to 0 and x is offset by -0.1 plus variance.
        if (targetFollow != null)
        {
            var pos = targetFollow.transform.position.x;
  
            var target = new Vector3(pos - 0.1f + variance, 0, targetFollow.transform.position.z);
            transform.position = target;
        }
    }

    private void setControlValuesShootBall()
    {
        // Stops Wander and PlayAnimation until Reset or ToggleFreeze(false) sets moveEnabled back.
        moveEnabled = false;
    }

    public void RaiseMoveSpeed (float multiplier)
    {
        // A raise that would pass 5 is ignored whole, not clamped. With initialSpeed 0.8 and
        // multiplier 1.5, speed becomes 1.2 and animation speed 1.2 / 0.8 × 0.5 = 0.75.
        if ((initialSpeed * multiplier) <= 5f)
        {
            initialSpeed *= multiplier;
            moveSpeed = initialSpeed;
            goalkeeperAnimation.SetAnimSpeed(moveSpeed / minSpeed * 0.5f);
        }
    }

    public void RaiseCatchSpeed (float multiplier)
    {
        // Same rule with a cap of 15; catchSpeed 2 × 1.5 gives 3.
        if ((catchSpeed * multiplier) <= 15)
        {
            catchSpeed *= multiplier;
        }
    }
    
    public void ToggleFreeze (bool isFreezed)
    {
        // Does nothing once the game is over, so a keeper frozen then stays frozen until Reset.
        if (!gameManager.isGameOver)
        {
            if (isFreezed)
            {
                if (iceCube != null)
                {
                    iceCube.SetActive(true);
                }
                moveEnabled = false;
                goalkeeperAnimation.DisableAnim();
            }
            else
            {
                if (iceCube != null)
                {
                    iceCube.SetActive(false);
                }
                moveEnabled = true;
                goalkeeperAnimation.EnableAnim();
            }
        }
    }
    private void OnApplicationFocus(bool hasFocus)
    {
        // Losing focus or pausing halts only Update's ball following.
        isPaused = !hasFocus;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        isPaused = pauseStatus;
    }
    #endregion
}
