/*
 * Briefly zooms the main camera toward a target when the game manager raises its lose, win or
 * special-effect events, and snaps it back on reset. OnEnable subscribes to these events and
 * OnDisable unsubscribes, so the manager instance must exist before enabling. A zoom narrows the
 * field of view and moves the camera along z. A coroutine then restores the stored view after half
 * a second.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraZoom : MonoBehaviour
{
    public Camera mainCamera;
    public Transform zoomTarget;
    private Game_Manager gameManager;
    private Vector3 orignalCameraPos;

    private void Awake()
    {

        if (mainCamera == null)
        {
            mainCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
        }
        // The resting position is captured here and again on enable, and CancelZoom returns to
        // whichever one was stored last.
        orignalCameraPos = mainCamera.transform.position;
    }

    void Initialize()
    {
        if (mainCamera == null)
        {
            mainCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
        }
        orignalCameraPos = mainCamera.transform.position;
        gameManager = Game_Manager.Instance;
    }

    void OnEnable()
    {
        Initialize();

        gameManager.LoseEvent += CallZoomEffect;
        gameManager.WinEvent += CallZoomEffect;
        gameManager.SpecialEffectEvent += CallZoomEffect;
        gameManager.ResetEvent += CancelZoom;
    }

    private void OnDisable()
    {

        gameManager.LoseEvent -= CallZoomEffect;
        gameManager.WinEvent -= CallZoomEffect;
        gameManager.SpecialEffectEvent -= CallZoomEffect;
        gameManager.ResetEvent -= CancelZoom;
    }

    public void ZoomIn()
    {
        mainCamera.fieldOfView = 22;
        // Only z changes, to the target's depth, while x and y keep the camera where it is.
        mainCamera.transform.position = new Vector3(mainCamera.transform.position.x, mainCamera.transform.position.y, zoomTarget.position.z);
    }

    public void CancelZoom()
    {
        mainCamera.fieldOfView = 33.8f;
        mainCamera.transform.position = orignalCameraPos;
    }

    void OnDestroy()
    {
        StopCoroutine(ZoomEffect());
    }

    public void CallZoomEffect()
    {
        if(mainCamera != null && zoomTarget != null)
        StartCoroutine(ZoomEffect());
    }

    IEnumerator ZoomEffect()
    {
        ZoomIn();
        yield return new WaitForSeconds(0.5f);
        CancelZoom();
    }


}
