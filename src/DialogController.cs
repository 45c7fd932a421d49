/*
 * Singleton that gives each dialog window an integer id and carries the text and sprite values
 * those dialogs show. Callers fill the matching properties, such as the reward title, message and
 * sprite, and then open a window by passing one of these ids to UIWindow.GetWindow.
 */
using UnityEngine;

public class DialogController : Singleton<DialogController> {

    /// <summary>
    /// These ids are static fields, not constants, so a window lookup uses whatever value the field
    /// holds at that moment.
    /// </summary>
    public static int EXIT_DLG = 1;
    public static int OPTIONS_DLG = 2;
    public static int RANKING_SELECT_DLG = 3;

    public static int NO_FUNDS_DLG = 4;
    public static int PURCHASE_EXECUTED_DLG = 5;
    public static int GENERAL_DLG = 6;
    public static int PROFILE_DLG = 7;
    public static int DAILY_REWARD_DLG = 8;
    public static int STORE_DLG = 9;
    public static int SPECIAL_IAP_OFFER = 10;
    public static int IG_STORE_DLG = 11;
    public static int MISSION_AWARD_DLG = 12;
    public static int MISSIONS_DLG = 13;

    public static int TUTORIAL_FLICK = 14;
    public static int TUTORIAL_CLICK = 15;

    public string DialogMessage { get; set; }
    public string DialogTitle { get; set; }

    //Dialog de recompensa por mision
    public string RewardMsg { get; set; }
    public string RewardTitle { get; set; }
    /// <summary>
    /// Sprite name as a string; TwitterGame sets it to "CreditsIco" for credit rewards.
    /// </summary>
    public string RewardSprite { get; set; }
    public string RewardSprite2 { get; set; }

    //Dialog de falta de creditos
    public string NofundsMsg { get; set; }
    public string NofundsSuggest { get; set; }
    public string NofundsQuantity { get; set; }
    public string NofundsPrice { get; set; }
    public string NofundsSprite { get; set; }

    //Metodos especiales de compra IAP
    public int IapCall { get; set; }

    /// <summary>
    /// Opens only the general window. It does not set DialogTitle or DialogMessage, so callers set
    /// them before calling this.
    /// </summary>
    public void ShowDlg()
    {
        UIWindow.GetWindow(DialogController.GENERAL_DLG).Show();
    }

}
