/*
 * Runs one level attempt as a state machine from Undefined through Start and Run to Finish,
 * republishing each change as a StateChange stream that GameManager watches. RunGame enters Start,
 * which resets the win flag, initializes the injected LevelProgressControl and moves straight to
 * Run. While in Run, bottle status updates feed the travelled distance to the progress control,
 * and backdrop taps kick the bottle. A bottle crash or FinishLevel ends the run in Finish, whose
 * entry reports the outcome and plays the matching sound.
 */
using MonsterLove.StateMachine;
using UnityEngine;
using UnityEngine.Events;
using UniRx;
using Zenject;
using DarkTonic.MasterAudio;

public class GamePlayControl : MonoBehaviour
{


    public enum State
    {
        Idle,
        Start,
        Run,
        Finish,
        Undefined
    }

    public struct StateChange
    {
        public State oldState;
        public State newState;
    }

    [SerializeField] private string levelDoneSound = "level_done";
    [SerializeField] private string levelLoseSound = "level_lose";


    public bool IsWon { get; private set; }

    [SerializeField]
    private BottleControl bottle;

    [SerializeField]
    private WorldControl world;

    private StateMachine<State> fsm;
    private Subject<StateChange> subjStateChange;

    /// <summary>
    /// Filled by Zenject injection, not assigned in Awake.
    /// </summary>
    [Inject] private LevelProgressControl progressControl;
    public LevelProgressControl ProgressControl { get { return progressControl; } }

    public static GamePlayControl Instance { get; private set; }

    // Use this for initialization
    void Awake()
    {
        Instance = this;
        fsm = StateMachine<State>.Initialize(this);
        subjStateChange = new Subject<StateChange>();
        fsm.Changed += Fsm_Changed;
        Application.targetFrameRate = 60;
    }

    void Start()
    {
        fsm.ChangeState(State.Undefined);
        bottle.OnBottleCrashed += OnBottleCrashed;
        // Subscribed in Start, after every Awake has run, so the bottle's event and subject
        // already exist.
        bottle.BottleStatusAsObservable().Subscribe(BottleStatusUpdate);


        Transform[] transforms = GamePlayControl.Instance.transform.GetComponentsInChildren<Transform>();

        for (int i = 0; i < transforms.Length; i++)
        {
            Debug.Log("游戏控制窗口=" + transforms[i].name + "=i=" + i);
            if (transforms[i].name == "Title")
            {
                Debug.Log(transforms[i].GetComponent<UnityEngine.UI.Text>().text);
            }
            if (transforms[i].name == "Text")
            {
                Debug.Log(transforms[i].GetComponent<UnityEngine.UI.Text>().text);
            }
            if (transforms[i].name == "text")
            {
                Debug.Log(transforms[i].GetComponent<UnityEngine.UI.Text>().text);
            }
        }
    }




    private void BottleStatusUpdate(BottleControl.BottleStatus status)
    {
        // Updates outside Run are dropped, so distance before the first tap or after finishing is
        // not reported.
        if (fsm.State != State.Run)
        {
            return;
        }
        progressControl.UpdateDistance(status.travelledDistance);
    }




    public void FinishLevel()
    {
        // IsWon must be set before the state change because Finish_Enter reads it.
        IsWon = true;
        fsm.ChangeState(State.Finish);
    }

    void Fsm_Changed(State obj)
    {
        var stateObj = new StateChange();
        stateObj.newState = obj;
        stateObj.oldState = fsm.LastState;
        subjStateChange.OnNext(stateObj);
    }

    public IObservable<StateChange> StateChangeAsObservable()
    {
        return subjStateChange;
    }

    private void Undefined_Enter()
    {

    }


    private void Start_Enter()
    {
        IsWon = false;
        progressControl.Init();

        // Start is only a pass-through: its entry moves on to Run at once.
        fsm.ChangeState(State.Run);
    }

    private void Run_Enter()
    {
        print("[GPC] Eneering run state...");
    }

    private void Finish_Enter()
    {
        print("[GPC] FInish... isWon:" + IsWon);
        // A win reports finish analytics and plays the done sound; otherwise failure is reported
        // and the lose sound plays.
        if (IsWon)
        {
            AppAnalytics.LevelFinish();

            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(levelDoneSound);

            return;
        }
        AppAnalytics.LevelFailed();

        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(levelLoseSound);
    }

    void Die_Enter()
    {
        print("Died....");
    }

    void OnDestroy()
    {
        bottle.OnBottleCrashed -= OnBottleCrashed;
    }

    void OnBottleCrashed()
    {
        // Counts the crash for the session on GameManager and ends the run as a loss.
        GameManager.Instance.SessionCrashed += 1;
        IsWon = false;
        fsm.ChangeState(State.Finish);
    }

    public void RunGame()
    {
        fsm.ChangeState(State.Start);
    }



    public void Backdrop_PointerDown()
    {
        // Taps kick only during Run, and BottleControl also limits the number of kicks per flight.
        if (fsm.State == State.Run) {
            bottle.Kick();
        }
    }

}
