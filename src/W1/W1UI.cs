/*
 * Menu and HUD controller. Awake looks up panels, labels and toggles by path under this object
 * into static fields, so the static methods work from anywhere once it has run, and Instance lets
 * them start coroutines. Button handlers show and hide panels and forward play, pause, save,
 * volume, camera and input choices to W1World. The static methods show the pause menu, fill the
 * game-over statistics, switch input and drive the tutorial. The names searched in Awake must
 * match the scene hierarchy, otherwise a lookup returns null and the following access throws.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
namespace W1 {
  public class W1UI : MonoBehaviour {
    /// <summary>
    /// Set in Awake; Resume and UpdateStats go through it to reach instance methods and coroutines,
    /// so a later W1UI would replace it.
    /// </summary>
    static W1UI Instance;
    static GameObject BestScoreUI,PlayMenu,SaveMeWindow,Stats,CamSelect,InputSelect,Tutorial,Missions,NewAchievement;
    static GameObject DrivePad, TiltControl, CamBtn,InputBtn;
    static Text BestScore, YourScore, BestScoreNew;
    static Text Distance, Destroyed, Bullets, Missed, Efficacy, Efficiency;
    static Text PlayTime, SavePoints, SaveCost, SkillLevel;
    static Text Eraser, MasterPilot, Survivor, Destroyer, Destroyer2, Destroyer3, Smart, Nerves;
    static Toggle FollowCam, OnBoardCam;
    static Toggle InJoystick, InAccelerometer;
    /// <summary>
    /// Stays false until PlayGame, so camera choices made before the first play snap, and later
    /// ones animate.
    /// </summary>
    static bool CamTransition;
    static AlternativeInput Stick, Tilt, CurrAltInput;
    static Slider Volume;
    static GameObject CreditsPage;
    static bool TouchScreen;
    static GameObject SplashUI;
    void Awake(){
      Instance = this;
      Transform MainMenu=transform;
      SplashUI=MainMenu.Find("Splash").gameObject;
      Transform Best=MainMenu.Find("BestScore");
      BestScoreNew=Best.Find("ScoreValue").GetComponent<Text>();
      BestScoreUI=Best.gameObject;
      Transform Play=MainMenu.Find("Menu");
      PlayMenu=Play.gameObject;
      Volume=Play.Find("Volume/Slider").GetComponent<Slider>();
      Transform GameState=MainMenu.Find("GameOver");
      Transform Statistics=GameState.Find("Stats");
      Stats=Statistics.gameObject;
      BestScore=Statistics.Find("BestScoreValue").GetComponent<Text>();
      YourScore=Statistics.Find("YourScoreValue").GetComponent<Text>();
      SavePoints=Statistics.Find("SaveValue").GetComponent<Text>();
      Distance=Statistics.Find("DistanceValue").GetComponent<Text>();
      Destroyed=Statistics.Find("DestroyedValue").GetComponent<Text>();
      Missed=Statistics.Find("MissedValue").GetComponent<Text>();
      Bullets=Statistics.Find("BulletsValue").GetComponent<Text>();
      Efficacy=Statistics.Find("EfficacyValue").GetComponent<Text>();
      Efficiency=Statistics.Find("EfficiencyValue").GetComponent<Text>();    
      PlayTime=Statistics.Find("TimeValue").GetComponent<Text>();
      SkillLevel=Statistics.Find("LevelValue").GetComponent<Text>();
      NewAchievement=Statistics.Find("NewAchievement").gameObject;
      Transform SaveMe=GameState.Find("SaveMeWindow");
      SaveCost=SaveMe.Find("CostValue").GetComponent<Text>();
      SaveMeWindow=SaveMe.gameObject;
      // The game-over and play-mode panels are handed to W1World here, so they are set only after
      // this Awake has run.
      W1World.GameOverUI=GameState.gameObject;
      CreditsPage=MainMenu.Find("Credits").gameObject;
      Transform DrivePlay=MainMenu.Find("PlayMode");
      W1World.PlayModeUI=DrivePlay.gameObject;
      Transform Camera=MainMenu.Find("CameraSelect");
      CamSelect=Camera.gameObject;
      FollowCam=Camera.Find("Menu/Follow/Toggle").GetComponent<Toggle>();
      OnBoardCam=Camera.Find("Menu/OnBoard/Toggle").GetComponent<Toggle>();
      Transform Input=MainMenu.Find("InputSelect");
      InputSelect=Input.gameObject;
      InJoystick=Input.Find("Menu/Joystick/Toggle").GetComponent<Toggle>();
      InAccelerometer=Input.Find("Menu/Accelerometer/Toggle").GetComponent<Toggle>();
      Transform achievements=MainMenu.Find("Achievements");
      Missions=achievements.gameObject;
      Transform missionsContent=achievements.Find("Scroll View/Viewport/Content");
      Eraser=missionsContent.Find("Eraser/Value").GetComponent<Text>();
      MasterPilot=missionsContent.Find("MasterPilot/Value").GetComponent<Text>();
      Survivor=missionsContent.Find("Survivor/Value").GetComponent<Text>();
      Destroyer=missionsContent.Find("Destroyer/Value").GetComponent<Text>();
      Destroyer2=missionsContent.Find("Destroyer2/Value").GetComponent<Text>();
      Destroyer3=missionsContent.Find("Destroyer3/Value").GetComponent<Text>();
      Smart=missionsContent.Find("Smart/Value").GetComponent<Text>();
      Nerves=missionsContent.Find("Nerves/Value").GetComponent<Text>();
      Transform drivePad=DrivePlay.Find("DrivePad");
      DrivePad=drivePad.gameObject;
      Transform tiltcontrol=DrivePlay.Find("TiltControl");
      TiltControl=tiltcontrol.gameObject;
      TouchScreen=UnityEngine.Input.touchSupported;
      // Touch devices get the stick, tilt and on-screen tutorial; otherwise the keyboard tutorial
      // is used, the drive pad and fire button are hidden, and Stick and Tilt stay null.
      if(TouchScreen) {
        Stick=drivePad.Find("DriveStick").GetComponent<AlternativeInput>();
        Tilt=tiltcontrol.GetComponent<AlternativeInput>();
        Tutorial=MainMenu.Find("Tutorial/OnScreen").gameObject;
      } else {
        Tutorial=MainMenu.Find("Tutorial/Keyboard").gameObject;
        DrivePad.SetActive(false);
        DrivePlay.Find("FireButton").gameObject.SetActive(false);
      }
      CamBtn=MainMenu.Find("Menu/Camera").gameObject;
      InputBtn=MainMenu.Find("Menu/Input").gameObject;
      // Camera and input buttons start hidden; Start or HideTutorialTexts reveals them, and the
      // input button only where an accelerometer exists.
      CamBtn.SetActive(false);
      InputBtn.SetActive(false);
    }
    void Start(){
      // Start runs after every Awake, so the saved volume is applied to both the slider and
      // W1World once everything is looked up.
      float vol=W1World.GlobalData.SoundVolume;
      Volume.value=vol;
      W1World.SetVolume(vol);
      // When the saved Tutorial flag is set, the buttons appear at once instead of waiting for
      // HideTutorialTexts.
      if(W1World.GlobalData.Tutorial) {
        CamBtn.SetActive(true);
        if(SystemInfo.supportsAccelerometer) {
          InputBtn.SetActive(true);
        }
      }
    }
    public void PlayGame() {
      CamTransition=true;
      SplashUI.SetActive(false);
      PlayMenu.SetActive(false);
      W1World.Play();
    }
    public static void Resume() {
      // Static route to PlayGame for callers without a W1UI reference.
      Instance.PlayGame();
    }
    public void Exit() {
      W1World.Exit();
    }
    public void Credits() {
      // Credits replaces the game-over panel while it is open; CloseCredits puts it back only if
      // the game is still over.
      if(W1World.IsGameOver) {
        W1World.GameOverUI.SetActive(false);
      }
      CreditsPage.SetActive(true);
    }
    public void CloseCredits() {
      CreditsPage.SetActive(false);
      if(W1World.IsGameOver) {
        W1World.GameOverUI.SetActive(true);
      }
    }
    public void Pause() {
      W1World.Pause();
    }
    public static void Paused() {
      PlayMenu.SetActive(true);
    }
    public void SetVolumeLevel() {
      W1World.SetVolume(Volume.value);
    }
    public void SavePlayer(){
      // Stops HideSavePlayerWnd so the timed fallback cannot re-show the stats and menu after the
      // save was chosen.
      StopAllCoroutines();
      PlayMenu.SetActive(false);
      SaveMeWindow.SetActive(false);
      W1World.SavePlayer();
    }
    public void CloseBestScore() {
      BestScoreUI.SetActive(false);
      Stats.SetActive(true);
      PlayMenu.SetActive(true);
    }
    public void Camera() {
      CamSelect.SetActive(true);
    }
    public void CameraFollow() {
      // Acts only when the toggle is on, so the event raised as a toggle turns off is ignored;
      // follow sends mode 1, on-board sends 2.
      if(FollowCam.isOn) {
        CamSelect.SetActive(false);
        W1World.SetCameraMode(1,CamTransition);
      }
    }
    public void CameraOnBoard() {
      if(OnBoardCam.isOn) {
        CamSelect.SetActive(false);
        W1World.SetCameraMode(2,CamTransition);
      }
    }
    /// <summary>
    /// Updates only the toggles and does not forward to W1World; any value other than 1 selects
    /// on-board.
    /// </summary>
    public static void SetCameraMode(int mode) {
      switch(mode){
        case 1: FollowCam.isOn=true;break;
        default: OnBoardCam.isOn=true;break;
      }
    }
    public static void UpdateStats(int best,int curr,bool hs,int dx,int des,int ms,int bf,int rq,int svp,int cost,int lvl,float tm,bool ach) {
      // Scores are zero-padded to seven digits, e.g. 1234 shows as 0001234.
      BestScore.text=best.ToString("0000000");
      YourScore.text=curr.ToString("0000000");
      Distance.text=dx.ToString();
      Destroyed.text=des.ToString();
      Missed.text=ms.ToString();
      Bullets.text=bf.ToString();
      SavePoints.text=svp.ToString();
      // Both ratios are whole percentages truncated by integer division, with 0% for a zero
      // denominator: des 3 and ms 1 give 75%, rq 2 and bf 3 give 66%.
      int xcur=des+ms;
      int eff,acc;
      if(xcur==0)
        eff=0;
      else
        eff=(100*des)/xcur;
      if(bf==0)
        acc=0;
      else
        acc=(100*rq)/bf;
      Efficacy.text=eff.ToString()+"%";
      Efficiency.text=acc.ToString()+"%";
      W1World.GameOverUI.SetActive(true);
      // One result view is chosen: a new best score comes first, then the save offer when svp
      // reaches cost (5 points against a cost of 5 qualifies), otherwise the stats and menu at
      // once.
      if(hs){
        BestScoreNew.text=BestScore.text;
        BestScoreUI.SetActive(true);
        Stats.SetActive(false);
        SaveMeWindow.SetActive(false);
      } else if(svp>=cost){
        Stats.SetActive(false);
        SaveMeWindow.SetActive(true);
        SaveCost.text=cost.ToString();
        // The save offer hides itself after 2.5 s unless SavePlayer stops the coroutine first.
        Instance.StartCoroutine(Instance.HideSavePlayerWnd());
      } else {
        SaveMeWindow.SetActive(false);
        Stats.SetActive(true);
        PlayMenu.SetActive(true);
      }
      // Seconds are truncated, then split, e.g. 125.7 becomes 02:05; minutes above 99 print with
      // more digits.
      int min=((int)tm)/60;
      int sec=((int)tm)%60;
      PlayTime.text=min.ToString("00")+":"+sec.ToString("00");
      SkillLevel.text=lvl.ToString();
      NewAchievement.SetActive(ach);
    }
    IEnumerator HideSavePlayerWnd(){
      yield return new WaitForSeconds(2.5f);
      SaveMeWindow.SetActive(false);
      Stats.SetActive(true);
      PlayMenu.SetActive(true);
    }
    public static void EnableTutorial() {
      // Activates the parent of the chosen tutorial; TeachMove then activates the touch or
      // keyboard variant picked in Awake.
      Tutorial.transform.parent.gameObject.SetActive(true);
    }
    public static void TeachMove() {
      Tutorial.SetActive(true);
    }
    public static void TeachShoot() {
      Animator anim=Tutorial.GetComponent<Animator>();
      anim.SetTrigger("Shoot");
    }
    public static void TeachElse(string text) {
      Animator anim=Tutorial.GetComponent<Animator>();
      // The message text is set before the trigger fires, so the animation shows the new text.
      Text msg=Tutorial.transform.Find("Else").GetComponent<Text>();
      msg.text=text;
      anim.SetTrigger("Else");
    }
    public static void HideTutorialTexts() {
      // Ends the tutorial and reveals the camera and input buttons with the same rule Start uses.
      Tutorial.SetActive(false);
      CamBtn.SetActive(true);
      if(SystemInfo.supportsAccelerometer) {
        InputBtn.SetActive(true);
      }
    }
    public void Achievements() {
      Missions.SetActive(true);
      // Labels are refilled from GlobalData each time the panel opens; note the label-to-field
      // pairing, e.g. Eraser shows Shooter and MasterPilot shows LevelUps.
      Eraser.text=W1World.GlobalData.Shooter.ToString();
      MasterPilot.text=W1World.GlobalData.LevelUps.ToString();
      Survivor.text=W1World.GlobalData.Survivor.ToString();
      Destroyer.text=W1World.GlobalData.Destroyer.ToString();
      Destroyer2.text=W1World.GlobalData.Destroyer2.ToString();
      Destroyer3.text=W1World.GlobalData.Destroyer3.ToString();
      Smart.text=W1World.GlobalData.Smart.ToString();
      Nerves.text=W1World.GlobalData.Nerves.ToString();
    }
    public void CloseAchievements() {
      Missions.SetActive(false);
      if(W1World.IsGameOver) {
        W1World.GameOverUI.SetActive(true);
      }
    }
    public void InputMenu() {
      InputSelect.SetActive(true);
    }
    public void Joystick() {
      if(InJoystick.isOn) {
        InputSelect.SetActive(false);
        SetInputMode(0);
      }
    }
    public void Accelerometer() {
      if(InAccelerometer.isOn) {
        InputSelect.SetActive(false);
        SetInputMode(1);
      }
    }
    public static void SetInputMode(int mode) {
      // Mode 1 selects tilt whatever the device; any other mode selects the stick only on touch
      // screens, otherwise CurrAltInput keeps its previous value (null if never set), while
      // W1World still receives the mode.
      if(mode==1){
        InAccelerometer.isOn=true;
        CurrAltInput=Tilt;
        DrivePad.SetActive(false);
        TiltControl.SetActive(true);
      } else if(TouchScreen) {
        InJoystick.isOn=true;
        CurrAltInput=Stick;
        DrivePad.SetActive(true);
        TiltControl.SetActive(false);
      }
      W1World.SetInputMode(mode,CurrAltInput); 
    }
    public void AlternativeFire() {
      // Depends on SetInputMode having set CurrAltInput.
      CurrAltInput.Fire();
    }
  }
}
