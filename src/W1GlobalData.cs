/*
 * Persistent player profile of settings, score, progression and achievement counters, saved and
 * loaded as a flat binary record through the OnSave and OnLoad overrides. The record carries no
 * names or tags, so both methods must list the same fields in the same order with the same types.
 * Adding, removing, reordering or retyping a field changes the layout, and data saved with the old
 * layout would be misread.
 */
using UnityEngine;
using System.IO;
using W1;
/// <summary>
/// W1UI reads SoundVolume, Tutorial and the achievement counters from this through
/// W1World.GlobalData.
/// </summary>
public class W1GlobalData : UniversalData {
  public float SoundVolume;
  public int StartCount,Plays;
  public bool FullScreen;
  public int BestScore;
  public int SavePoints;
  public int Experience;
  public int Camera;
  public int InputMode;
  public int GameLevel;
  public bool Tutorial;
  // achievements
  public int MaxConsecutiveKills;
  public int Shooter;
  public int LevelUps;
  public int Survivor;
  public float MaxPlayTime;
  public int Destroyer;
  public int Smart;
  public int Nerves;
  public int Destroyer2;
  public int Destroyer3;
  public int Mission6;
  public int Mission7;
  public int Mission8;
  public int Mission9;
  public int Mission10;
  public int Mission11;
  public int Mission12;
  public int Mission13;
  public int Mission14;
  public int Mission15;
  public int Mission16;
  public int Mission17;
  public int Mission18;
  public int Mission19;
  public int Mission20;
  /// <summary>
  /// BinaryReader throws at end of stream if the data is shorter than the full record; fields read
  /// before that point keep their new values.
  /// </summary>
  public override void OnLoad(BinaryReader rd) {
    // These methods read and write 2 floats, 32 ints and 2 bools, 4, 4 and 1 bytes each: 8 + 128 +
    // 2 = 138 bytes.
    SoundVolume=rd.ReadSingle();
    StartCount=rd.ReadInt32();
    Plays=rd.ReadInt32();
    FullScreen=rd.ReadBoolean();
    BestScore=rd.ReadInt32();
    SavePoints=rd.ReadInt32();
    Experience=rd.ReadInt32();
    Camera=rd.ReadInt32();
    InputMode=rd.ReadInt32();
    GameLevel=rd.ReadInt32();
    Tutorial=rd.ReadBoolean();
    MaxConsecutiveKills=rd.ReadInt32();
    Shooter=rd.ReadInt32();
    LevelUps=rd.ReadInt32();
    Survivor=rd.ReadInt32();
    MaxPlayTime=rd.ReadSingle();
    Destroyer=rd.ReadInt32();
    Smart=rd.ReadInt32();
    Nerves=rd.ReadInt32();
    Destroyer2=rd.ReadInt32();
    Destroyer3=rd.ReadInt32();
    Mission6=rd.ReadInt32();
    Mission7=rd.ReadInt32();
    Mission8=rd.ReadInt32();
    Mission9=rd.ReadInt32();
    Mission10=rd.ReadInt32();
    Mission11=rd.ReadInt32();
    Mission12=rd.ReadInt32();
    Mission13=rd.ReadInt32();
    Mission14=rd.ReadInt32();
    Mission15=rd.ReadInt32();
    Mission16=rd.ReadInt32();
    Mission17=rd.ReadInt32();
    Mission18=rd.ReadInt32();
    Mission19=rd.ReadInt32();
    Mission20=rd.ReadInt32();
  }
  /// <summary>
  /// Must mirror OnLoad field for field; each Write overload picks its encoding from the field's
  /// type.
  /// </summary>
  public override void OnSave(BinaryWriter wr) {
    wr.Write(SoundVolume);
    wr.Write(StartCount);
    wr.Write(Plays);
    wr.Write(FullScreen);
    wr.Write(BestScore);
    wr.Write(SavePoints);
    wr.Write(Experience);
    wr.Write(Camera);
    wr.Write(InputMode);
    wr.Write(GameLevel);
    wr.Write(Tutorial);
    wr.Write(MaxConsecutiveKills);
    wr.Write(Shooter);
    wr.Write(LevelUps);
    wr.Write(Survivor);
    wr.Write(MaxPlayTime);
    wr.Write(Destroyer);
    wr.Write(Smart);
    wr.Write(Nerves);
    wr.Write(Destroyer2);
    wr.Write(Destroyer3);
    wr.Write(Mission6);
    wr.Write(Mission7);
    wr.Write(Mission8);
    wr.Write(Mission9);
    wr.Write(Mission10);
    wr.Write(Mission11);
    wr.Write(Mission12);
    wr.Write(Mission13);
    wr.Write(Mission14);
    wr.Write(Mission15);
    wr.Write(Mission16);
    wr.Write(Mission17);
    wr.Write(Mission18);
    wr.Write(Mission19);
    wr.Write(Mission20);
  }
}
