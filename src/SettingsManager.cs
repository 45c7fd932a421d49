/*
 * Keeps audio mute and a three-step graphics quality in step between a main menu and an in-game
 * menu, and stores both in ObscuredPrefs. Start reads the stored values into the toggles of both
 * menus. Each menu's handlers apply a change and save it; for audio, they also copy the value to
 * the other menu's toggle. ProcessQuality turns the quality level into enabling or disabling the
 * camera's fog and FxPro components.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SettingsManager : MonoBehaviour
{
    [Header("General")]
    public GameObject GameCamera;
    /// <summary>
    /// Quality level: 0 is low, 1 is medium, 2 is high.
    /// </summary>
    public int EQuality;

    [Space(5)]
    [Header("MainMenu")]
    public UIToggle MAudio;
    public UIToggle LowQ;
    public UIToggle MediumQ;
    public UIToggle HighQ;
    
    [Space(5)]
    [Header("IngameMenu")]
    public UIToggle IgMAudio;
    public UIToggle IgLowQ;
    public UIToggle IgMediumQ;
    public UIToggle IgHighQ;



    DynamicFogAndMist.DynamicFog DynamicFog = null;
    FxPro FxPro = null;

    void Start()
    {
        // Both components are looked up here, so ProcessQuality relies on Start having already
        // run.
        DynamicFog = GameCamera.GetComponent<DynamicFogAndMist.DynamicFog>();
        FxPro = GameCamera.GetComponent<FxPro>();

        MAudio.value = ObscuredPrefs.GetBool("AudioMute", false);
        IgMAudio.value = ObscuredPrefs.GetBool("AudioMute", false);

        // Defaults to 0 when nothing is stored. A stored value outside 0–2 matches no case below
        // and leaves every quality toggle unchanged.
        EQuality = ObscuredPrefs.GetInt("EQuality", 0);

        // Only the toggles are set here; the handlers bound to them (SetQuality, MuteAudio) restore
        // the fog, FxPro and mute states from the kept values.
        switch (EQuality)
        {
            case 0:
                LowQ.value = true;
                IgLowQ.value = true;
                break;
            case 1:
                MediumQ.value = true;
                IgMediumQ.value = true;
                break;
            case 2:
                HighQ.value = true;
                IgHighQ.value = true;
                break;
        }
    }

    public void MuteAudio()
    {
        if (MAudio.value)
        {
            DarkTonic.MasterAudio.MasterAudio.MuteEverything();
            ObscuredPrefs.SetBool("AudioMute", true);
        }
        else
        {
            DarkTonic.MasterAudio.MasterAudio.UnmuteEverything();
            ObscuredPrefs.SetBool("AudioMute", false);
        }
        // Copies the state to the in-game toggle so both menus agree; IgMuteAudio does the same in
        // the other direction.
        IgMAudio.value = MAudio.value;
    }

    public void IgMuteAudio()
    {
        if (IgMAudio.value)
        {
            DarkTonic.MasterAudio.MasterAudio.MuteEverything();
            ObscuredPrefs.SetBool("AudioMute", true);
        }
        else
        {
            DarkTonic.MasterAudio.MasterAudio.UnmuteEverything();
            ObscuredPrefs.SetBool("AudioMute", false);
        }
        MAudio.value = IgMAudio.value;
    }

    public void SetQuality()
    {
        // The first toggle that is on wins. If none is on, EQuality keeps its previous value,
        // which is then saved and applied again.
        if (LowQ.value)
        {
            EQuality = 0;
        }
        else if (MediumQ.value)
        {
            EQuality = 1;
        }
        else if (HighQ.value)
        {
            EQuality = 2;
        }
        ObscuredPrefs.SetInt("EQuality", EQuality);
        ProcessQuality(EQuality);
    }

    public void SetIgQuality()
    {
        if (IgLowQ.value)
        {
            EQuality = 0;
        }
        else if (IgMediumQ.value)
        {
            EQuality = 1;
        }
        else if (IgHighQ.value)
        {
            EQuality = 2;
        }
        ObscuredPrefs.SetInt("EQuality", EQuality);
        ProcessQuality(EQuality);
    }

    void ProcessQuality(int quality)
    {
        // Low turns both effects off, medium enables only the fog, and high enables both; any
        // other value changes nothing.
        switch (quality)
        {
            case 0:
                DynamicFog.enabled = false;
                FxPro.enabled = false;
                break;
            case 1:
                DynamicFog.enabled = true;
                FxPro.enabled = false;
                break;
            case 2:
                DynamicFog.enabled = true;
                FxPro.enabled = true;
                break;
        }
    }
}
