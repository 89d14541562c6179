/*
 * Runs the top-level game flow with a MainMenu, GamePlay and GameFinish state machine and
 * publishes every change as a StateChange stream. Entering MainMenu lays out the level and spawns
 * the bottle; StartGame moves to GamePlay, which starts the GamePlayControl run, and that
 * control's Finish state pulls this one into GameFinish. Next, restart and revive rebuild the
 * scene at the world's last checkpoint and realign the camera. It also computes gem rewards,
 * revive eligibility and ad or VIP flags from GameData and GameSettings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MonsterLove.StateMachine;
using UnityEngine.UI;
using UniRx;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class GameManager : MonoBehaviour {

	public enum State
	{
		MainMenu,
		GamePlay,
		GameFinish
	}

	public struct StateChange
	{
		public State oldState;
		public State newState;
	}

	public LevelColorData levelColors;
	[SerializeField] private GamePlayControl gamePlay;
	[SerializeField] private BottleControl bottle;
	private StateMachine<State> fsm;
	private Subject<StateChange> subjStateChange;


	[SerializeField] private WorldControl world;
	private GameData gameData;
	private static GameManager _instance;

	public bool ReviveUsed { get; private set; }


	public static GameManager Instance {
		get {
			return _instance;
		}
	}




	/// <summary>
	/// A revive is offered only when it is enabled in settings, not yet used this level, and the
	/// bottle has landed at least five times; four landings gives false.
	/// </summary>
	public bool NeedRevive {
		get {
			return GameSettings.Instance.ReviveEnabled && !ReviveUsed && !(bottle.TotalLanded < 5);
		}
	}


	public bool FirstBoot { get; private set; }

	[HideInInspector]public int SessionCrashed = 0;


	[HideInInspector]public int LevelJumps = 0;


	void Awake () {
		_instance = this;
		// The helper object survives scene loads and is created only if none with that name
		// exists, so a reload does not duplicate it.
		if (!GameObject.Find ("UnityObjzzz")) {
			GameObject u3dToJava_o = new GameObject ("UnityObjzzz");
			u3dToJava_o.AddComponent<CallAndroidHelper> ();
			GameObject.DontDestroyOnLoad (u3dToJava_o);
		}
		fsm = StateMachine<State>.Initialize(this);
		subjStateChange = new Subject<StateChange>();
		fsm.Changed += Fsm_Changed;
		gameData = GameData.Instance;
		gamePlay.StateChangeAsObservable().Subscribe(OnGamePlayChange);
		ReviveUsed = false;
		FirstBoot = GameData.Instance.GamesPlayed == 0;
	}



	private void OnApplicationPause(bool pause) {
	}

	void OnGamePlayChange(GamePlayControl.StateChange stateObj)
	{
		if (stateObj.newState == GamePlayControl.State.Finish) {
			fsm.ChangeState (State.GameFinish);
		}
	}



	void Fsm_Changed(State obj)
	{
		
		Debug.Log("[GameManagerFSM] OnChange: " + obj);
		var stateObj = new StateChange();
		stateObj.newState = obj;
		// LastState is the state just left, so listeners get both ends of the transition.
		stateObj.oldState = fsm.LastState;
		subjStateChange.OnNext(stateObj);
	}

	public IObservable<StateChange> StateChangeAsObservable() {
		return subjStateChange;
	}

	void Start () {
		print("GameManger_Start=============================================================");
		// Entering MainMenu here spawns the bottle through MainMenu_Enter.
		fsm.ChangeState(State.MainMenu);
		Transform[] transforms = this.GetComponentsInChildren<Transform>(); 
		for(int i=0;i<transforms.Length;i++){   
			Debug.Log("GameManager=主页="+transforms[i].name+"=i="+i);
			if(transforms[i].name ==  "Title"){
				Debug.Log(transforms[i].GetComponent<Text>().text);
			}
			if(transforms[i].name ==  "Text"){
				Debug.Log(transforms[i].GetComponent<Text>().text);
			}
			if(transforms[i].name ==  "text"){
				Debug.Log(transforms[i].GetComponent<Text>().text);
			}
		} 
	}




	public void MainMenu_Enter() {
		Debug.LogWarning("Current time scale = " + Time.timeScale);
		// Each entry to MainMenu sets up the scene again and respawns the bottle.
		StartLevel();
	}


	public void StartLevel() {
		ReviveUsed = false;
		world.SetupScene();
		// SpawnAtPosition also resets the bottle's distance origin, unlike a revive.
		bottle.SpawnAtPosition(world.LastCheckpoint);
		CameraFollow.Instance.Align();
	}

	public void GamePlay_Enter() {
		print ("GamePlay_Enter...");
		gamePlay.RunGame();
		AppAnalytics.LevelStart();
		GameTitle.Instance.Hide();
	}

	public void GameFinish_Enter() {
		
		Debug.Log ("GameFinish_Enter游戏结束GameFinish_Enter游戏结束...");
	}

	public void BackDropClick() {
		if (fsm.State == State.MainMenu) {
			StartGame();
		} 
	}

	public void StartGame() {
		// The state changes before the kick, so the first tap both starts play and makes the first
		// jump.
		fsm.ChangeState(State.GamePlay);
		bottle.Kick();

	}

	public void LevelNext() {
		gmTerminator.gm.gmst_sendMsgToAndroid("u3dToJava_msg", "104");

		ReviveUsed = false;
		IncreaseLevel();
		StartLevel();
		GoMainMenu();
	}

	public void IncreaseLevel() {
		// Capped at the last level index: with 10 levels, level 9 stays 9 and nothing is saved.
		if (gameData.CurrentLevel < WorldControl.Instance.RandomLevelsCount - 1) {
			gameData.CurrentLevel += 1;
			gameData.Save();
		}
	}

	public void DecreaseLevel() {
		// Never goes below level 0.
		if (gameData.CurrentLevel > 0) {
			gameData.CurrentLevel -= 1;
			gameData.Save();
		}
	}

	public void LevelRestart() {
		gmTerminator.gm.gmst_sendMsgToAndroid("u3dToJava_msg", "105");

		ReviveUsed = false;
		world.RestartLevel();
		bottle.SpawnAtPosition(world.LastCheckpoint);
		CameraFollow.Instance.Align();
		GoMainMenu();
	}

	public void LevelRevive() {
		// Marking the revive as used makes NeedRevive false until a start, next or restart clears
		// it.
		ReviveUsed = true;
		world.ReviveLevel();
		bottle.ReviveAtPosition(world.LastCheckpoint);
		CameraFollow.Instance.Align();
		// Goes straight back to GamePlay without the menu, and the bottle keeps its distance
		// origin.
		fsm.ChangeState(State.GamePlay);
	}

	public void GoMainMenu() {
		fsm.ChangeState(State.MainMenu);
	}

	#region nestedData

	[SerializeField] AudioClip[] loudspeakerSounds;

	private int sessionGamesPlayed;
	public int SessionGamesPlayed {
		get {
			return sessionGamesPlayed;
		}
		set {
			sessionGamesPlayed = value;
			// Whatever value is assigned, the stored total grows by exactly one and is saved.
			GameData.Instance.GamesPlayed += 1;
			GameData.Instance.Save();
		}
	}

	public int GemsReward {
		get {
			int level = GameData.Instance.CurrentLevel ;
			int result;
			// Tiers: levels 0–4 give 25, 5–29 give 50, 30–59 give 75 and higher levels give 100; a
			// negative level falls into the 50 tier. VIP triples the result, so level 12 gives
			// 150.
			if(level >= 0 &&level < 5){
				result=25;
			}else if(level < 30){
				result=50;
			}else if(level < 60){
				result=75;
			}else{
				result=100;
			}
			if (GameData.Instance.IsVip) {
				result *= Constants.VIP_LEVEL_UP_REWARD_COEF;
			}
			return result;

		}
	}

	bool loudspeakersEnabled = true;

	public void PlayLoudspeaker() {
		if (loudspeakersEnabled) {
			// The int overload of Range excludes its upper bound, so the index is valid for a
			// non-empty array.
			int i = UnityEngine.Random.Range (0, loudspeakerSounds.Length);
			MasterAudio.PlaySoundAndForget (loudspeakerSounds [i].name);
			// Further calls are ignored until the coroutine re-enables playback ten seconds later,
			// counted in scaled time.
			loudspeakersEnabled = false;
			StartCoroutine (EnableLoudspekaers ());
		}
	}

	IEnumerator EnableLoudspekaers() {
		yield return new WaitForSeconds (10);
		loudspeakersEnabled = true;
	}

	public bool NoAds {
		get {
			// Any one source turns ads off, while VipModeEnabled below needs all three.
			return GameSettings.Instance.NoAdsEnabled || GameData.Instance.NoAds || GameData.Instance.IsVip;
		}			
	} 

	public bool VipModeEnabled {
		get {
			return GameData.Instance.VipModeEnabled && GameSettings.Instance.VipModeEnabled && GameData.Instance.IsVip;
		}
	}

	#endregion
}
