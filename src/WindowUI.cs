/*
 * Base class for windows. It toggles a root view, runs the optional Animator's show and hide
 * triggers and fires inspector events, while subclasses hook in through OnAwake, OnStart,
 * OnShowBegin and OnHideBegin. UIManager calls Show, Hide and ForceHide on these windows as it
 * moves them on and off its stack.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class WindowUI : MonoBehaviour
{
    [SerializeField]
    protected EScreenType screenType = EScreenType.First;

    [SerializeField]
    private GameObject rootView = null;

    [SerializeField]
    private UnityEvent hideBegin = null;

    [SerializeField]
    private UnityEvent showBegin = null;

    [SerializeField]
    private Animator animatorUI = null;

    /// <summary>
    /// Trigger hashes shared by every window, computed once in the static constructor so that
    /// SetTrigger avoids string lookups.
    /// </summary>
    static int show_id, hide_id;

    public  EScreenType ScreenType
    {
        get
        {
            return screenType;
        }
    }

    static WindowUI () 
    {
		show_id = Animator.StringToHash ("show");
		hide_id = Animator.StringToHash ("hide");
	}

    /// <summary>
    /// The root view starts inactive, so a window stays hidden until Show is called even if its
    /// prefab was saved visible.
    /// </summary>
    protected virtual void Awake()
    {
        rootView.SetActive(false);
        OnAwake();
    }

    protected virtual void OnAwake()
    {

    }

    /// <summary>
    /// After OnStart, walks every child. It logs texts, replaces Text labels starting with "NO" by
    /// 否, sets any SecondChanceText to 继续, and deactivates a child named GameOverUI(Clone)12.
    /// </summary>
    protected virtual void Start()
    {
        OnStart();
        Transform[] transforms = this.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < transforms.Length; i++)
        {
            Debug.Log("窗口主页=" + transforms[i].name + "=i=" + i);
            if (transforms[i].name == "Title")
            {
                Debug.Log(transforms[i].GetComponent<Text>().text);
            }
            if (transforms[i].name == "Text")
            {
                Debug.Log(transforms[i].GetComponent<Text>().text);

                if (transforms[i].GetComponent<Text>().text.StartsWith("NO"))
                {
                    transforms[i].GetComponent<Text>().text = "否";
                }
            }
            if (transforms[i].name == "text")
            {
                Debug.Log(transforms[i].GetComponent<Text>().text);
            }
            if (transforms[i].name == "SecondChanceText")
            {
                Debug.Log(transforms[i].GetComponent<Text>().text);

                transforms[i].GetComponent<Text>().text = "继续";
            }
            if (transforms[i].name == "GameOverUI(Clone)12")
            {
                transforms[i].gameObject.SetActive(false);
            }

        }
    }

    protected virtual void OnStart()
    {

    }
    
    /// <summary>
    /// The root is activated before OnShowBegin so that subclasses fill in active content.
    /// Animator.Update with the frame's delta applies the show trigger right away instead of on the
    /// next frame.
    /// </summary>
    public virtual void Show()
    {
        rootView.SetActive(true);
        OnShowBegin();
        
        if (animatorUI)
        {
            animatorUI.SetTrigger (show_id);
            animatorUI.Update(Time.deltaTime);
            
		}

    }

    /// <summary>
    /// The hide trigger is set and the root deactivated in the same call, so the root disappears at
    /// once.
    /// </summary>
    public virtual void Hide()
    {
        OnHideBegin();
        
		if (animatorUI) {
            animatorUI.SetTrigger (hide_id);
		} 
        rootView.SetActive(false);
        
    }
    
    /// <summary>
    /// Skips OnHideBegin, the hideBegin event and the animator.
    /// </summary>
    public virtual void ForceHide()
    {
        rootView.SetActive(false);
    }

    public virtual void GoBack()
    {
        UIManager.GoBack();
    }

    protected virtual void OnHideBegin()
    {
        Debug.Log("Call on hide...");
        hideBegin.Invoke();
    }

    protected virtual void OnShowBegin()
    {
        showBegin.Invoke();
    }
}
