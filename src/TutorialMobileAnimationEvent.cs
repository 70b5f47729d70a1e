/*
 * Sets a visible bool on the shoot and jump loop animators and on two modal animators. The modals
 * are the first and second children of the object tagged Modal.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialMobileAnimationEvent : MonoBehaviour {
    
    [SerializeField]
    private Button _fullButton;

    [SerializeField]
    private Animator _shootLoopAnimator;
    [SerializeField]
    private Animator _jumpLoopAnimator;

    private Animator _leftModalAnimator;
    private Animator _rightModalAnimator;

    private Transform _modalParent;

    private void Start()
    {
        // Start expects an object tagged Modal with at least two children, each carrying an
        // Animator.
        _modalParent = GameObject.FindGameObjectWithTag("Modal").transform;
        _leftModalAnimator = _modalParent.GetChild(0).GetComponent<Animator>();
        _rightModalAnimator = _modalParent.GetChild(1).GetComponent<Animator>();
    }

    private void ShowShootLoop()
    {
        _shootLoopAnimator.SetBool("visible", true);
    }
    private void HideShootLoop()
    {
        _shootLoopAnimator.SetBool("visible", false);
    }
    private void ShowJumpLoop()
    {
        _jumpLoopAnimator.SetBool("visible", true);
    }
    private void HideJumpLoop()
    {
        _jumpLoopAnimator.SetBool("visible", false);
    }
    private void HideAllLoop()
    {
        HideJumpLoop();
        HideShootLoop();
    }

    public void SetLeftModal(int visible)
    {
        // Only 1 shows the modal; 0, or any other value, hides it.
        _leftModalAnimator.SetBool("visible", visible == 1 ? true : false);
    }

    private void SetRightModal(int visible)
    {
        _rightModalAnimator.SetBool("visible", visible == 1 ? true : false);
        // The modal parent is recentred horizontally on the main camera while keeping its y and z.
        // Moving the shared parent shifts both modals, so SetBothModal recentres them too.
        _modalParent.transform.position = new Vector3(Camera.main.transform.position.x, _modalParent.transform.position.y, _modalParent.transform.position.z);
    }
    
    private void SetBothModal(int visible)
    {
        SetLeftModal(visible);
        SetRightModal(visible);
    }
}
