/*
 * Tracks kill streaks and shows on-screen announcements. Each Kill event opens or extends a timed
 * streak window. Kills two to five within the window play a sound, add scaled bonus points through
 * GameController and show localized text with the bonus. LateUpdate counts the window down and
 * resets the streak when it ends. ShowAnnouncement is also public: it fades the holder out over
 * the given time and cancels any fade still running.
 */
using UnityEngine;
using SmartLocalization;
using DarkTonic.MasterAudio;

public class AnnouncerManager : MonoBehaviour {

	[Header("Kills Over Time")]
	public float timeKOTDurationn = 0;
	float cTimeKOTDurationn;
	/// <summary>
	/// Kills counted in the current window. Past five, the count keeps rising, but nothing more is
	/// shown until the window closes.
	/// </summary>
	int KOTNr;
	bool KOTActivated;

	[Header("UI Effect")]
	[Space(5)]
	public UIWidget AnnouncementHolder;
	public TMPro.TextMeshPro AnnouncementText;
	LTDescr animationDesc;
	public float KOTUifade = 0.5f;

	void Awake()
	{
		AnnouncementHolder.alpha = 0f;
	}

	public void ActivateEvent(AnounceEvent eventType)
	{
		switch(eventType)
		{
			case AnounceEvent.None:
				break;

			case AnounceEvent.Kill:
				if (!KOTActivated)
				{
					KOTActivated = true;
					cTimeKOTDurationn = timeKOTDurationn;
				}

				int extraPoints =100;
				KOTNr += 1;
				switch (KOTNr)
				{
					case 2:
						MasterAudio.PlaySoundAndForget ("DoubleKill");
						// Each streak step extends the window. With a 2-second window, a second
						// kill at 1.5 s leaves 0.5 + 1 = 1.5 s for the third.
						cTimeKOTDurationn += 1;
						extraPoints = 100;
						if (Singleton<GameController>.Instance.GamePlayEffects.Contains (EffectType.Rage))
							extraPoints *= 2;
						if (Singleton<GlobalController>.Instance.PlayerConf.DoubleScore)
							extraPoints *= 2;
						
						extraPoints *= Singleton<GlobalController>.Instance.PlayerConf.CurrentRank.RankBonus;
						Singleton<MissionsManager>.Instance.ReportMissionProgress (MissionObjectiveType.Doublekill, 1);
						Singleton<GameController>.Instance.AddIgPrecalculatedReward (extraPoints, 10);


						ShowAnnouncement (LanguageManager.Instance.GetTextValue ("Announce.DoubleKill")+"\n+"+extraPoints.ToString(), KOTUifade);
						break;

					// Bonus example: base 200, doubled to 400 under Rage, 800 with DoubleScore,
					// then 1600 with a RankBonus of 2.
					case 3:
						MasterAudio.PlaySoundAndForget ("TripleKill");
						cTimeKOTDurationn += 1;
						extraPoints = 200;
						if (Singleton<GameController>.Instance.GamePlayEffects.Contains (EffectType.Rage))
							extraPoints *= 2;
						if (Singleton<GlobalController>.Instance.PlayerConf.DoubleScore)
							extraPoints *= 2;
						
						extraPoints *= Singleton<GlobalController>.Instance.PlayerConf.CurrentRank.RankBonus;
						Singleton<MissionsManager>.Instance.ReportMissionProgress (MissionObjectiveType.Tripplekill, 1);
						Singleton<GameController>.Instance.AddIgPrecalculatedReward (extraPoints, 20);

						ShowAnnouncement (LanguageManager.Instance.GetTextValue ("Announce.TripleKill")+"\n+"+extraPoints.ToString(), KOTUifade);
						break;

					case 4:
						MasterAudio.PlaySoundAndForget ("OverKill");
						cTimeKOTDurationn += 0.5f;
						extraPoints = 300;
						if (Singleton<GameController>.Instance.GamePlayEffects.Contains (EffectType.Rage))
							extraPoints *= 2;
						if (Singleton<GlobalController>.Instance.PlayerConf.DoubleScore)
							extraPoints *= 2;
						
						extraPoints *= Singleton<GlobalController>.Instance.PlayerConf.CurrentRank.RankBonus;
						Singleton<MissionsManager>.Instance.ReportMissionProgress (MissionObjectiveType.Overkill, 1);
						Singleton<GameController>.Instance.AddIgPrecalculatedReward (extraPoints, 30);

						ShowAnnouncement (LanguageManager.Instance.GetTextValue ("Announce.OverKill")+"\n+"+extraPoints.ToString(), KOTUifade);
						break;

					// Unlike kills two to four, the fifth reports no mission progress.
					case 5:
						MasterAudio.PlaySoundAndForget ("Dominating");
						cTimeKOTDurationn += 1;
						extraPoints = 500;
						if (Singleton<GameController>.Instance.GamePlayEffects.Contains (EffectType.Rage))
							extraPoints *= 2;
						if (Singleton<GlobalController>.Instance.PlayerConf.DoubleScore)
							extraPoints *= 2;
						
						extraPoints *= Singleton<GlobalController>.Instance.PlayerConf.CurrentRank.RankBonus;
						Singleton<GameController>.Instance.AddIgPrecalculatedReward (extraPoints, 50);

						ShowAnnouncement (LanguageManager.Instance.GetTextValue ("Announce.Dominating")+"\n+"+extraPoints.ToString(), KOTUifade);
						break;	
				}

				break;
		}
	}

	void LateUpdate()
	{
		if (KOTActivated)
		{
			cTimeKOTDurationn -= Time.deltaTime;

			// Reaching zero ends the streak, so the next kill starts again at count one.
			if (cTimeKOTDurationn <= 0)
			{
				KOTActivated = false;
				KOTNr = 0;
			}
		}
	}

	public void ShowAnnouncement(string text, float fadeTime)
	{
		AnnouncementHolder.alpha = 1f;
		AnnouncementText.text = text;

		// Cancels a fade still running so that its updates cannot hide the new text.
		if (animationDesc != null) LeanTween.cancel (animationDesc.id);

		animationDesc = LeanTween.value(gameObject, 1, 0, fadeTime)
			.setOnUpdate((float val)=>
			{
				AnnouncementHolder.alpha = val;
			})
			.setOnComplete(()=>
			{
				// Clearing animationDesc on completion stops a later call from cancelling a
				// finished tween's id.
				AnnouncementHolder.alpha = 0f;

				animationDesc = null;
			});
	}
}
