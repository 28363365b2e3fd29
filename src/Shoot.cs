using UnityEngine;

/// <summary>
/// The ball: a kick sends it off at kickVelocity; the goal trigger scores, a keeper's save loses,
/// and each reset puts it back on its spot.
/// </summary>
public class Shoot : MonoBehaviour {

    public bool canShoot = true;
    public Vector3 kickVelocity;

    private Game_Manager gameManager;
    private Rigidbody myRigidbody;
    private Vector3 initialPos;

    private void Awake() {
        myRigidbody = GetComponent<Rigidbody>();
        initialPos = transform.position;
    }

    #region Initialize & Events

    private void Initialize() {
        if (gameManager == null) {
            gameManager = Game_Manager.Instance;
        }
    }

    private void OnEnable() {
        Initialize();

        gameManager.ResetEvent += ResetBall;
        gameManager.FreshStartEvent += ResetBall;
    }

    private void OnDisable() {
        gameManager.ResetEvent -= ResetBall;
        gameManager.FreshStartEvent -= ResetBall;
    }

    #endregion Initialize & Events

    #region Kick

    /// <summary>
    /// Called by the kick button; one kick until the next reset.
    /// </summary>
    public void ShootBall() {
        if (!canShoot) {
            return;
        }
        canShoot = false;
        myRigidbody.velocity = kickVelocity;
    }

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "Goal") {
            StopBall();
            gameManager.CallWinEvent();
        }
    }

    /// <summary>
    /// A Fireball goes through the keeper, carrying it along, so only other kicks are saved.
    /// </summary>
    private void OnCollisionEnter(Collision other) {
        if (other.gameObject.GetComponent<Goalkeeper>() != null && gameManager.activeSkill != MG.Enum.ActiveSkill.Fireball) {
            StopBall();
            gameManager.CallLoseEvent();
        }
    }

    private void StopBall() {
        myRigidbody.velocity = new Vector3(0, 0, 0);
    }

    private void ResetBall() {
        StopBall();
        transform.position = initialPos;
        canShoot = true;
    }

    #endregion Kick
}
