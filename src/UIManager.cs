/*
 * Keeps a single UIManager that opens and closes windows in response to GameManager state changes.
 * Screens are built once from ScreensSettings prefabs and cached by type in instantiatedScreens,
 * while screenStack records the order in which they were opened. Showing a screen hides the top
 * one and pushes the new one, and GoBack pops the top and shows the one beneath again. The
 * gameplay HUD and the waiting screen are created lazily under their own roots and stay outside
 * the stack, so neither ever becomes TopScreen.
 */
using UnityEngine;
using UniRx;
using System.Collections.Generic;
using System;
using System.Collections;
using Zenject;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first UIManager to run Awake. The static helpers do nothing while it is null.
    /// </summary>
    private static UIManager instance;

    [SerializeField]
    private GameObject screensRoot = null;
    [SerializeField]
    private GameObject hudRoot = null;
    [SerializeField]
    private GameObject waitingRoot = null;
    [SerializeField]
    private ScreensSettings screensSettings = null;
    [SerializeField]
    private GamePlayControl gamePlay = null;
    [SerializeField]
    private GameManager gameManager = null;
    /// <summary>
    /// Filled by Zenject injection, not by the inspector.
    /// </summary>
    [Inject]
    private LevelProgressControl progressControl = null;

    private GamePlayUI gamePlayHUD = null;
    private WindowUI currentScreen = null;
    private WindowUI waitingScreen = null;

    /// <summary>
    /// Each screen type is instantiated at most once. The stack holds references into this cache
    /// and can list the same window more than once.
    /// </summary>
    private Dictionary<EScreenType, WindowUI> instantiatedScreens = new Dictionary<EScreenType, WindowUI>();
    private List<WindowUI> screenStack = new List<WindowUI>();

    /// <summary>
    /// Height divided by width, set in Awake. The value 1.33 applies only until then.
    /// </summary>
    private float currentAspectRatio = 1.33f;

    public static UIManager Instance
    {
        get
        {
            return instance;
        }
    }

    public LevelProgressControl ProgressControl 
    { 
        get
        {
            return progressControl;
        }
    }

    public GamePlayControl GamePlay
    {
        get
        {
            return gamePlay;
        }
    }
    public WindowUI TopScreen 
    {
        get
        {
            if (screenStack.Count > 0)
            {
                return screenStack[screenStack.Count - 1];
            }
            return null;
        }
    }

    public GamePlayUI GamePlayHUD
    {
        get
        {
            return gamePlayHUD;
        }
    }

    public GameObject ScreensRoot 
    {
        get
        {
            return screensRoot;
        }
    }

    public float CurrentAspectRatio
    {
        get
        {
            return currentAspectRatio;
        }
    }

    /// <summary>
    /// Example: a 1080×1920 portrait screen gives 1920 / 1080 ≈ 1.78, which counts as narrow when
    /// it exceeds Constants.SCREEN_ASPECT_RATIO_LIMIT.
    /// </summary>
    public bool IsNarrowScreen
    {
        get
        {
            return currentAspectRatio > Constants.SCREEN_ASPECT_RATIO_LIMIT;
        }
    }
    private void Awake()
    {
        // A later UIManager finds the instance already set and skips this block, so only the first
        // one subscribes to state changes.
        if (UIManager.Instance == null)
        {
            instance = this;
            gameManager.StateChangeAsObservable()
                .Subscribe(OnGameControlStateChange);

            gamePlay.StateChangeAsObservable()
                .Subscribe(OnGamePlayStateChange);
            Debug.LogFormat(Screen.currentResolution.ToString());
            Debug.LogFormat(Screen.width.ToString() + "   " + Screen.height.ToString());
            // Cast to float first, because integer division would truncate, for example 1920 /
            // 1080 to 1.
            currentAspectRatio = (float)Screen.height / Screen.width;


        }
    }

    /// <summary>
    /// The waiting screen is looked up and spawned once under waitingRoot and kept in its own
    /// field, apart from the cache and the stack. Showing it therefore never changes TopScreen.
    /// </summary>
    public static void ShowWaitingScreen()
    {
        if (Instance != null)
        {
            if (Instance.waitingScreen == null)
            {
                ScreenData screenData = Instance.screensSettings.screensPrefabs.Find(x => { return x.screenType == EScreenType.WaitingScreen; });
                if (screenData != null && screenData.screenPrefab != null)
                {
                    WindowUI newScreen = UnityEngine.Object.Instantiate(screenData.screenPrefab, Instance.waitingRoot.transform, false).GetComponent<WindowUI>();
                    newScreen.transform.SetParent(Instance.waitingRoot.transform);
                    Instance.waitingScreen = newScreen;
                }
            }

            if (Instance.waitingScreen != null)
            {
                Instance.waitingScreen.Show();
            }
        }
    }

    public static void HideWaitingScreen()
    {
        if (Instance != null && Instance.waitingScreen != null)
        {
            Instance.waitingScreen.Hide();
        }
    }

    /// <summary>
    /// Returns the shown window, or null when there is no manager or no prefab for the type.
    /// Example: with MainMenu on top, showing Shop hides MainMenu and leaves the stack as
    /// [MainMenu, Shop].
    /// </summary>
    public static WindowUI ShowScreen(EScreenType screenType)
    {
        if (Instance != null)
        {
            WindowUI findScreen = null;

            if (Instance.instantiatedScreens.ContainsKey(screenType))
            {
                findScreen = Instance.instantiatedScreens[screenType];
            }
            else
            {
                findScreen = Instance.CreateScreen(screenType);
            }

            if (findScreen != null)
            {
                if (Instance.TopScreen != null)
                {
                    Instance.TopScreen.Hide();
                }

                Instance.screenStack.Add(findScreen);
                findScreen.Show();

                // Logs every child's name and the text of children named Title or Text.
                Transform[] transforms = findScreen.transform.GetComponentsInChildren<Transform>();
                for (int i = 0; i < transforms.Length; i++)
                {
                    Debug.Log("展示窗口=" + transforms[i].name + "=i=" + i);
                    if (transforms[i].name == "Title")
                    {
                        Debug.Log(transforms[i].GetComponent<Text>().text);
                    }
                    if (transforms[i].name == "Text")
                    {
                        Debug.Log(transforms[i].GetComponent<Text>().text);
                    }
                }
                return findScreen;
            }
        }
        return null;
    }

    /// <summary>
    /// Removes the lowest stack entry of that type and hides it, without revealing anything
    /// beneath. If that entry was on top, the new top stays hidden until something shows it.
    /// </summary>
    public static void HideScreen(EScreenType screenType)
    {
        if (Instance != null)
        {
            WindowUI findScreen = Instance.screenStack.Find(x => { return x.ScreenType == screenType; });
            if (findScreen != null)
            {
                findScreen.Hide();
                Instance.screenStack.Remove(findScreen);
            }
        }
    }

    /// <summary>
    /// Pops one screen: the top is hidden and removed, then the new top, if any, is shown again.
    /// From [MainMenu, Shop], GoBack hides Shop and shows MainMenu.
    /// </summary>
    public static void GoBack()
    {
        if (Instance != null && Instance.screenStack.Count > 0)
        {
            if (Instance.TopScreen != null)
            {
                Transform[] transforms = Instance.TopScreen.transform.GetComponentsInChildren<Transform>();
                for (int i = 0; i < transforms.Length; i++)
                {
                    Debug.Log("返回主界面=" + transforms[i].name + "=i=" + i);
                    if (transforms[i].name == "Title")
                    {
                        Debug.Log(transforms[i].GetComponent<Text>().text);
                    }
                    if (transforms[i].name == "Text")
                    {
                        Debug.Log(transforms[i].GetComponent<Text>().text);
                    }
                    if (transforms[i].name == "text")
                    {
                        Debug.Log(transforms[i].GetComponent<Text>().text);
                    }
                }
                Instance.TopScreen.Hide();
                // The top slot itself is removed, even when the same screen also sits lower down.
                Instance.screenStack.RemoveAt(Instance.screenStack.Count - 1);
            }
            if (Instance.TopScreen != null)
            {
                Instance.TopScreen.Show();
            }
        }
    }

    /// <summary>
    /// Only the top is hidden, because ShowScreen already hid each lower screen when it covered it.
    /// The stack is then cleared, while the cached windows stay for reuse.
    /// </summary>
    public static void HideAllScreens()
    {
        if (Instance != null && Instance.screenStack.Count > 0)
        {
            if (Instance.TopScreen != null)
            {
              
                Instance.TopScreen.Hide();
            }
            EmptyStack();

        }
    }

    /// <summary>
    /// Clears the stack without hiding anything.
    /// </summary>
    public static void EmptyStack()
    {
        if (Instance != null)
        {
            Instance.screenStack.Clear();
        }
    }

    /// <summary>
    /// Hides the HUD and the game-over screen through ForceHide, which skips their hide events and
    /// animations and leaves the stack unchanged.
    /// </summary>
    private void ForceHideAll()
    {
        if (gamePlayHUD != null)
        {
            gamePlayHUD.ForceHide();
        }
        if (instantiatedScreens.ContainsKey(EScreenType.GameOverScreen))
        {
            instantiatedScreens[EScreenType.GameOverScreen].ForceHide();
        }
    }

    /// <summary>
    /// A win waits 0.5 s before the game-over screen. A loss shows the second-chance screen when
    /// GameManager.NeedRevive holds, and otherwise shows the game-over screen at once.
    /// </summary>
    public void LevelFinishShow()
    {
        if (gamePlay.IsWon)
        {
            StartCoroutine(ShowDelayedGameOver());
        }
        else
        {
            if (gameManager.NeedRevive)
            {
                ShowScreen(EScreenType.SecondChanceScreen);
            }
            else
            {
                ShowScreen(EScreenType.GameOverScreen);
            }
        }
    }

    IEnumerator ShowDelayedGameOver()
    {
        yield return new WaitForSeconds(0.5f);
        // The win is checked again after the wait, and the gem reward is added just before the
        // game-over screen appears.
        if (gamePlay.IsWon)
        {
            GameData.Instance.AddGems(GameManager.Instance.GemsReward);
        }
        ShowScreen(EScreenType.GameOverScreen);
    }

    public void GamePlayHUDShow()
    {

        if (gamePlayHUD == null)
        {
            gamePlayHUD = CreateHUD();
        }

        gamePlayHUD.Show();

    }

    public void GamePlayHUDHide()
    {
        if (gamePlayHUD != null)
        {
            gamePlayHUD.Hide();
        }
    }

    /// <summary>
    /// The old state is handled before the new one. Example: going from GameFinish to MainMenu
    /// hides the HUD, hides and clears all screens, then shows MainMenuScreen on an empty stack.
    /// </summary>
    private void OnGameControlStateChange(GameManager.StateChange status)
    {
        Debug.Log("[UIM] GameControl listen change: " + status.newState + " old:" + status.oldState);
        switch (status.oldState)
        {
            case GameManager.State.MainMenu:
                HideAllScreens();
                break;
            case GameManager.State.GameFinish:
                GamePlayHUDHide();
                HideAllScreens();
                break;
        }
        switch (status.newState)
        {
            case GameManager.State.MainMenu:
                ShowScreen(EScreenType.MainMenuScreen);
                break;
            case GameManager.State.GamePlay:
                GamePlayHUDShow();
                break;
            case GameManager.State.GameFinish:
                LevelFinishShow();
                break;
        }

    }

    private void OnGamePlayStateChange(GamePlayControl.StateChange newState)
    {

    }

    /// <summary>
    /// Returns null if the type is already cached or has no prefab, so callers check the cache
    /// first, as ShowScreen does.
    /// </summary>
    private WindowUI CreateScreen(EScreenType screenType)
    {
        if (!instantiatedScreens.ContainsKey(screenType))
        {
            ScreenData screenData = screensSettings.screensPrefabs.Find(x => { return x.screenType == screenType; });
            if (screenData != null && screenData.screenPrefab != null)
            {
                WindowUI newScreen = GameObject.Instantiate(screenData.screenPrefab, screensRoot.transform, false).GetComponent<WindowUI>();
                newScreen.transform.SetParent(screensRoot.transform);

                instantiatedScreens.Add(screenType, newScreen);

                return newScreen;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null when a HUD already exists or no hudPrefab is set. GamePlayHUDShow calls it only
    /// while the HUD is missing.
    /// </summary>
    private GamePlayUI CreateHUD()
    {
        if (gamePlayHUD == null && screensSettings.hudPrefab != null)
        {

            GameObject go = GameObject.Instantiate(screensSettings.hudPrefab, hudRoot.transform, false);

            if (go != null)
            {
                GamePlayUI newScreen = go.GetComponent<GamePlayUI>();
                go.transform.SetParent(hudRoot.transform);

                gamePlayHUD = newScreen;
                return gamePlayHUD;
            }
        }
        return null;
    }

    /// <summary>
    /// Escape, which Unity also reports for the Android back button, quits the application from any
    /// screen.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
