/*
 * Wraps the "IsOpen" bool on this object's Animator, which is cached in Awake, as a read-write
 * property.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
    private Animator _Animator;
    public bool IsOpen
    {
        get
        {
            return _Animator.GetBool("IsOpen");
        }
        set
        {
            _Animator.SetBool("IsOpen", value);
        }
    }

    public void Awake()
    {
        _Animator = GetComponent<Animator>();
    }
}
