/*
 * Wraps Unity's Social API, backed by Google Play Games, for sign-in, achievements, leaderboards
 * and their built-in screens. Init activates the platform and then starts sign-in. The other
 * methods check Social.localUser.authenticated before reading the player's id or name, reporting
 * progress, or opening a platform UI. Achievement and leaderboard enums are turned into ID strings
 * by private switch methods before they are reported. finishLogin only marks that a sign-in
 * attempt has returned.
 */
using UnityEngine;
using GooglePlayGames;
using Server20;
using UnityEngine.SocialPlatforms;


public enum eArchivementType {
	STAGE_CLEAR_10 = 1001,
	STAGE_CLEAR_50 = 1002,
	STAGE_CLEAR_100 = 1003,
	STAGE_CLEAR_300 = 1004,
	STAGE_CLEAR_500 = 1005,
}
public enum eLeaderBoardType {
	STAGE_LEVEL = 0,
	/// <summary>
	/// Because this shares value 0 with STAGE_LEVEL, GetLeaderBoardID gives both names the same ID.
	/// </summary>
	STAGE_CLEAR_RANKING = STAGE_LEVEL, // UserData reports the cleared stage to the stage leaderboard
}

public class GPGSManager : Singleton<GPGSManager> {
	public bool finishLogin = false;
	
	public void Init() {
		GooglePlayGames.PlayGamesPlatform.Activate();
		DoLogin();
	}
	
	public void DoLogin() {
		if (Social.localUser.authenticated == false) {
			// The callback sets finishLogin whatever success is, so the flag means the attempt has
			// ended, not that the user is signed in.
			Social.localUser.Authenticate((bool success) => { 
				finishLogin = true;
			});
		} else {
			finishLogin = true;
		}
	}
	
	public bool IsLogon() {
		// GetID returns empty rather than null when not authenticated, so the empty check is the
		// one that decides in that case.
		if (GetID() == null) return false;
		if (GetID() == string.Empty) return false;
		
		return true;
	}
	
	public void DoLogout() {
		if (Social.localUser.authenticated) {
			((PlayGamesPlatform)Social.Active).SignOut();
		}
	}
	
	public string GetID() {
		if (Social.localUser.authenticated) {
			return Social.localUser.id;
		}
		return string.Empty;
	}
	
	public string GetName() {
		if (Social.localUser.authenticated) {
			return Social.localUser.userName;
		}
		return string.Empty;
	}
	
	private string GetArchivementID(eArchivementType archivementType) {
		switch(archivementType) {
		case eArchivementType.STAGE_CLEAR_10 :
			return "ACHIEVEMENT_ID_STAGE_CLEAR_10";
		case eArchivementType.STAGE_CLEAR_50 :
			return "ACHIEVEMENT_ID_STAGE_CLEAR_50";
		case eArchivementType.STAGE_CLEAR_100 :
			return "ACHIEVEMENT_ID_STAGE_CLEAR_100";
		case eArchivementType.STAGE_CLEAR_300 :
			return "ACHIEVEMENT_ID_STAGE_CLEAR_300";
		case eArchivementType.STAGE_CLEAR_500 :
			return "ACHIEVEMENT_ID_STAGE_CLEAR_500";
		}
		
		return string.Empty;
	}
	
	public void ReportArchivement(eArchivementType archivementType) {		
		if (Social.localUser.authenticated == false) return;
		
		// Progress of 100 unlocks the achievement outright; an enum value the switch does not list
		// would be reported with an empty ID.
		GooglePlayGames.PlayGamesPlatform.Instance.ReportProgress(GetArchivementID(archivementType), 100f, null);
	}
	
	private string GetLeaderBoardID(eLeaderBoardType leaderBoardType) {
		switch(leaderBoardType) {
		case eLeaderBoardType.STAGE_LEVEL :
			return "LEADERBOARD_ID_STAGE_LEVEL";
		}
		
		return string.Empty;
	}
	
	public void ReportScore(eLeaderBoardType leaderBoardType, long score) {
		if (Social.localUser.authenticated == false) return;
		
		Social.ReportScore(score, GetLeaderBoardID(leaderBoardType), (bool success) => { });
	}
	
	public void ShowArchivement() {
		if (Social.localUser.authenticated == false) {
			Social.localUser.Authenticate((bool success) => { 
				// After an on-demand sign-in, the UI opens only if the scene being loaded is the
				// game scene; the success flag is not checked.
				if (LoadSceneManager.Instance.sceneToLoad == eSCENE.Game) {
					Social.ShowAchievementsUI();
				}
			});
		} else {
			Social.ShowAchievementsUI();
		}
	}
	
	public void ShowLeaderBoard() {
		if (Social.localUser.authenticated == false) {
			Social.localUser.Authenticate((bool success) => {
				if (LoadSceneManager.Instance.sceneToLoad == eSCENE.Game) {
					Social.ShowLeaderboardUI();
				}
			});
		} else {
			Social.ShowLeaderboardUI();		
		}
	}
}
