/*
 * Plays game audio through an array of AudioSources indexed by SoundType and caches clips by name.
 * Clips load on demand from Resources under sound/ or from a downloaded AssetBundle. Effect and
 * background switches and volumes live here and can be changed directly or through MessageLogic's
 * set-sound event, subscribed in Start. Spoken tile and operation calls load up to four numbered
 * variants per name, pick one at random and play it on the chat source. Volume changes apply at
 * once or are stepped over frames by a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 音效类型
/// </summary>
public enum SoundType
{
    backSound = 0,//"背景音";
    others = 1,//其他";
    game = 2,//游戏内";
    oper = 3,//操作";
    call = 4,//叫";
    chat = 5,//聊天";
    endGame = 6,//游戏结算";
    scheme = 7,//出牌声音";
    player1 =8,//玩家头像1";
    player2 =9,//玩家头像2";
    player3 =10,//玩家头像3";
    uiSound = 11,
    majiangSound = 12,
    deskSound = 13,
    effectSound = 14,
}

public class SoundHelper : MonoBehaviour
{
    private AssetBundle SoundAssetBundle;
    /// <summary>
    /// The first SoundHelper to run Start becomes the instance behind Self; later ones still work
    /// but are not registered.
    /// </summary>
    private static SoundHelper self = null;
    public static SoundHelper Self
    {
        get { return SoundHelper.self; }
    }

    /// <summary>
    /// Last background volume given to SetSoundVal, unclamped; SetSmoothSound caps its fade targets
    /// to it.
    /// </summary>
    private float currBackSoundVal = 0.5f;
    private bool backsoundenable = true;
    private bool otherSoundenable = true;
    private bool IsLoadSoundMode ; //外部加载模式
    /// <summary>
    /// Indexed by casting SoundType to int, so it needs an entry for every type played; chat, for
    /// example, uses index 5.
    /// </summary>
    public AudioSource[] targets;

    /// <summary>
    /// Maps a base name to its numbered variants; filled by playDapaiSound and playOperSound.
    /// </summary>
    private Dictionary<string, AudioClip[]> AllPlayerSound = new Dictionary<string, AudioClip[]>();
    /// <summary>
    /// Keyed by type name plus clip name for PlaySound and by the 2_ name for PlayChatSound; failed
    /// loads are not stored, so they are retried on each call.
    /// </summary>
    private Dictionary<string, AudioClip> AllAudio = new Dictionary<string, AudioClip>();


    // Use this for initialization
    void Start()
    {
        if (self == null)
            self = this;
        // On Android and iOS clips always come from Resources.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IsLoadSoundMode = false;
        }
        //加载声音体
        if (IsLoadSoundMode)
        {
            StartLoadSoundRes(GameConfig.SoundResPath);
        }
        else
        {
            // Running the setter with the current flag starts back1 when background music is on.
            BackSoundEnable = backsoundenable;
        }
        MessageLogic.event_SetSound += new Event_SetSound(MessageLogic_event_SetSound);
    }

    /// <summary>
    /// Type 1 sets every non-background source and type 2 sets the background; other types are
    /// ignored. The flag is rewritten only on a change because the BackSoundEnable setter restarts
    /// back1 each time it is set.
    /// </summary>
    void MessageLogic_event_SetSound(int  type,bool On_Off,float value)
    {
        if (type == 1)
        {
            if (OtherSoundEnable != On_Off)
                OtherSoundEnable = On_Off;
            SetSoundVal(false, value);
        }
        else if (type == 2)
        {
            if (BackSoundEnable != On_Off)
                BackSoundEnable = On_Off;
            SetSoundVal(true, value);
        }
      
    }
    private UnityEngine.Object LoadResSound(string path)
    {
        // In bundle mode nothing loads until the bundle has arrived; otherwise the path is looked
        // up under Resources/sound.
        if (IsLoadSoundMode)
        {
            if (SoundAssetBundle != null)
                return SoundAssetBundle.Load(path);
            return null;
        }
        return Resources.Load("sound/" + path);
    }

    private UnityEngine.Object[] LoadAllResSound(string path, Type type)
    {
        if (IsLoadSoundMode && SoundAssetBundle == null)
            return null;
        string name = string.Empty;
        UnityEngine.Object res = null;
        List<UnityEngine.Object> ret = new List<UnityEngine.Object>();
        // Tries path_1 to path_4 and stops at the first gap, so variants must be numbered from 1
        // without gaps; _1 and _3 alone yield one clip.
        for (int i = 1; i < 5; i++)
        {
            name = path + "_" + i;
            res = LoadResSound(name);
            if (res != null)
                ret.Add(res);
            else
                break;
        }
        return ret.ToArray();
    }

    #region 静音
    /// <summary>
    /// 是否打开音效
    /// </summary>
    public bool OtherSoundEnable
    {
        get { return otherSoundenable; }
        set { otherSoundenable = value; }
    }
    /// <summary>
    /// 是否打开背景音乐
    /// </summary>
    public bool BackSoundEnable
    {
        get { return backsoundenable; }
        set 
        {
            backsoundenable = value;
            // Turning on restarts back1 through PlaySound; turning off stops the background source.
            if (backsoundenable)
                PlaySound("back1", SoundType.backSound);
            else
                targets[(int)SoundType.backSound].Stop();
        }
    }
    #endregion


    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="name"></param>
    /// <param name="stype"></param>
    /// <param name="parent"></param>
    public void PlaySound(string name, SoundType stype, Transform parent)
    {
        // The key includes the type, so one clip name used by two types is cached twice, though
        // both load from the same path.
        string key = stype.ToString() + name;
        // Effects off silences every type except background; background requests are not checked
        // against backsoundenable here, only in SetBackSound and the BackSoundEnable setter.
        if (!otherSoundenable && stype != SoundType.backSound)
            return;
        if (!AllAudio.ContainsKey(key))
        {
            UnityEngine.Object clip = LoadResSound(name);
            if (clip != null)
            {
                AllAudio.Add(key, clip as AudioClip);
            }
        }
        if (parent != null)
        {
            // The source is reparented and stays under parent for later plays of that type.
            targets[(int)stype].transform.parent = parent;
            targets[(int)stype].transform.localPosition = Vector3.zero;
        }
        if (AllAudio.ContainsKey(key) && AllAudio[key] != null)
        {
            // Assigning a new clip and calling Play cuts off whatever that source was playing.
            targets[(int)stype].clip = AllAudio[key];
            targets[(int)stype].Play();
        }
    }
    /// <summary>
    /// 播放聊天音效
    /// </summary>
    /// <param name="name"> eg:Africa1</param>
    /// <param name="stype"></param>
    /// <param name="parent"></param>
    public void PlayChatSound(string name, SoundType stype, Transform parent)
    {
        // Chat clips are loaded and cached under the 2_ prefix regardless of stype, though stype
        // still chooses the source.
        string res = "2_" + name;
        if (!otherSoundenable && stype != SoundType.backSound)
            return;
        if (!AllAudio.ContainsKey(res))
        {
            UnityEngine.Object clip = LoadResSound(res);
            if (clip != null)
            {
                AllAudio.Add(res, clip as AudioClip);
            }
        }
        if (parent != null)
        {
            targets[(int)stype].transform.parent = parent;
            targets[(int)stype].transform.localPosition = Vector3.zero;
        }
        if (AllAudio.ContainsKey(res) && AllAudio[res] != null)
        {
            targets[(int)stype].clip = AllAudio[res];
            targets[(int)stype].Play();
        }
    }

    public void PlaySound(string name, SoundType stype)
    {
        PlaySound(name, stype, null);
    }
    public void PlaySound(string name, SoundType stype, bool isloop)
    {
        // loop stays set on that source for all later plays until changed.
        targets[(int)stype].loop = isloop;
        PlaySound(name, stype, null);
    }
    /// <summary>
    /// 按类型停止改源的响应
    /// </summary>
    /// <param name="stype"></param>
    public void StopSound(SoundType stype)
    {
        targets[(int)stype].Stop();
    }

    /// <summary>
    /// 打牌语言
    /// </summary>
    /// <param name="pai"></param>
    /// <param name="soundIdx">1/角色 2/角色  3,4 电脑角色</param>
    public void playDapaiSound(byte pai, int soundIdx)
    {
        if (!otherSoundenable)
            return;
        // Values above 43 play nothing.
        if (pai > 43)
            return;
        // Pai 12 with soundIdx 2 gives 1_2_0_12, so files 1_2_0_12_1 onward are loaded.
        string name = "1_" + soundIdx + "_0_" + pai;
        if (!AllPlayerSound.ContainsKey(name))
        {
            UnityEngine.Object[] objs = LoadAllResSound(name, typeof(AudioClip));
            if (objs != null && objs.Length > 0)
            {
                AudioClip[] clips = new AudioClip[objs.Length];
                for (int i = 0; i < objs.Length; i++)
                {
                    clips[i] = objs[i] as AudioClip;
                }
                AllPlayerSound.Add(name, clips);
            }
        }
        if (AllPlayerSound.ContainsKey(name) && AllPlayerSound[name] != null)
        {
            // Only non-empty arrays are cached, so the index is always drawn at random: with three
            // variants, a draw in [0, 100) mod 3 gives 0, 1 or 2.
            int soundindex = AllPlayerSound[name].Length - 1;
            if (soundindex > -1)
            {
                soundindex = UnityEngine.Random.Range(0, 100) % AllPlayerSound[name].Length;
            }
            if (AllPlayerSound[name][soundindex] != null)
            {
                // Calls share the chat source, so each interrupts the other.
                targets[(int)SoundType.chat].clip = AllPlayerSound[name][soundindex];
                targets[(int)SoundType.chat].Play();
            }
        }
    }

    /// <summary>
    /// 操作语言
    /// </summary>
    /// <param name="name"></param>
    /// <param name="soundIdx"></param>
    public void playOperSound(string name, int soundIdx)
    {
        if (!otherSoundenable)
            return;
        // Same naming scheme and cache as playDapaiSound, with the operation code in place of the
        // tile value and no value limit.
        string res = "1_" + soundIdx + "_0_" + name;
        if (!AllPlayerSound.ContainsKey(res))
        {
            UnityEngine.Object[] objs = LoadAllResSound(res, typeof(AudioClip));
            if (objs != null && objs.Length > 0)
            {
                AudioClip[] clips = new AudioClip[objs.Length];
                for (int i = 0; i < objs.Length; i++)
                {
                    clips[i] = objs[i] as AudioClip;
                }
                AllPlayerSound.Add(res, clips);
            }
        }
        if (AllPlayerSound.ContainsKey(res) && AllPlayerSound[res] != null)
        {
            int soundindex = AllPlayerSound[res].Length - 1;
            if (soundindex > -1)
            {
                soundindex = UnityEngine.Random.Range(0, 100) % AllPlayerSound[res].Length;
            }
            if (AllPlayerSound[res][soundindex] != null)
            {
                targets[(int)SoundType.chat].clip = AllPlayerSound[res][soundindex];
                targets[(int)SoundType.chat].Play();
            }
        }
    }
    /// <summary>
    /// 玩家的操作播放声音 仅限操作 !!!包括  麦子  碰 吃  杠  听  加倍
    /// </summary>
    /// <param name="playerIndex">玩家ID</param>
    /// <param name="oper">操作</param>
    /// <param name="pai">牌值</param>
    public void OperPaiSound(byte playerIndex, PaiOper oper, byte pai)
    {
        // Each voiced operation is sent as its PlayerOperMode number in text with the player's
        // SoundID; the cases that only break play nothing.
        switch (oper)
        {
            case PaiOper.OPER_CHI_L:
            case PaiOper.OPER_CHI_M:
            case PaiOper.OPER_CHI_R:
                playOperSound(((int)PlayerOperMode.chi).ToString(), Desk.Players[playerIndex].SoundID);
                break;
            case PaiOper.OPER_PENG://碰
                playOperSound(((int)PlayerOperMode.peng).ToString(), Desk.Players[playerIndex].SoundID);
                break;
            case PaiOper.OPER_MGANG://明杠
            case PaiOper.OPER_BGANG://补杠
            case PaiOper.OPER_AGANG://暗杠
                playOperSound(((int)PlayerOperMode.gang).ToString(), Desk.Players[playerIndex].SoundID);
                break;
            case PaiOper.OPER_PIZI://皮子
                break;
            case PaiOper.OPER_LAIZIG://来子杠
                break;
            case PaiOper.OPER_BUHUA://补花
                break;
            case PaiOper.OPER_TING://听
                playOperSound(((int)PlayerOperMode.ting).ToString(), Desk.Players[playerIndex].SoundID);
                break;
            case PaiOper.OPER_JIABEI://加倍
                playOperSound(((int)PlayerOperMode.jiaBei).ToString(), Desk.Players[playerIndex].SoundID);
                break;
            case PaiOper.OPER_HU:
                // A non-null last played tile selects the chongBao call instead of hu.
                if (PaiArr.CurrDachupai != null)
                    playOperSound(((int)PlayerOperMode.chongBao).ToString(), Desk.Players[playerIndex].SoundID);
                else
                    playOperSound(((int)PlayerOperMode.hu).ToString(), Desk.Players[playerIndex].SoundID);
                break;
            case PaiOper.OPER_ZHAHU://扎胡
                break;
            case PaiOper.OPER_HAIDILAO://海底捞
                break;
            default:
                break;
        }
    }
    #region 声音大小
    public void SetSmoothSound(SoundType st, float val, int count)
    {
        // The target is capped at the stored background volume for every SoundType, not only
        // background.
        if (currBackSoundVal < val)
            val = currBackSoundVal;
        StartCoroutine(setSmoothsound(st, val, count));
    }
    public void SetBackSound(string Soundname){
        if (backsoundenable)
        {
            PlaySound(Soundname, SoundType.backSound);
        }
    }
    IEnumerator setSmoothsound(SoundType st, float val, int count)
    {
        float volume = targets[(int)st].volume;
        // Equal steps over count frames: from 0.5 to 0.2 with count 3 gives a step of -0.1, so
        // 0.4, 0.3, 0.2; a count of 0 runs no step.
        float step = (val - volume) / count;
        while (count-- > 0)
        {
            targets[(int)st].volume += step;
            yield return 1;
        }
    }

    public void SetSoundVal(float val)
    {
        // Sets the master volume through the listener, clamped to [0,1].
        AudioListener.volume = Mathf.Clamp01(val);
    }
    /// <summary>
    /// 设置某个声音触发源的音量
    /// </summary>
    /// <param name="isBack">是否是设置背景音乐</param>
    /// <param name="val">音量[0,1]</param>
    public void SetSoundVal(bool isBack, float val)
    {
        if (isBack)
        {
            // The raw value is stored while the clamped one is applied.
            currBackSoundVal = val;
            targets[(int)SoundType.backSound].volume = Mathf.Clamp01(val);
            return;
        }
        // Every non-background source gets the same volume.
        for (int i = 0; i < targets.Length; i++)
        {
            if (i == (int)SoundType.backSound)
                continue;
            targets[i].volume = Mathf.Clamp01(val);
        }
    }
    #endregion

    #region LoadSoundRes
    private void StartLoadSoundRes(string soundURL)
    {
        StartCoroutine(LoadSoundRes(soundURL));
    }
    private IEnumerator LoadSoundRes(string soundURL)
    {
        WWW www = new WWW(soundURL);
        yield return www;

        // On a download error the bundle stays null and bundle lookups return null, but the
        // background setter below still runs.
        if (www.error == null)
        {
            SoundAssetBundle = www.assetBundle;
        }
        BackSoundEnable = backsoundenable;
    }
    #endregion
}
