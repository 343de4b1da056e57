// Stand-in for the Google Play Games multiplayer plug-in (MPServices): records each call; sign-in answers its delegate object on a later frame.
using UnityEngine;

public class MPServices
{
	private static MPServices s_instance;
	private static int s_session = -1;
	private string m_delegateName = string.Empty;
	private bool m_bSignedIn;

	public static MPServices Instance
	{
		get
		{
			if (s_instance == null || s_session != Host.Session)
			{
				s_instance = new MPServices();
				s_session = Host.Session;
			}
			return s_instance;
		}
	}

	public void SetDelegateClass(string objectName) { m_delegateName = objectName; }

	public void SignIn()
	{
		Host.Record("MPServices: SignIn");
		m_bSignedIn = true;
		Host.Later(() =>
		{
			GameObject target = GameObject.Find(m_delegateName);
			if (target != null) target.SendMessage("OnGPGSignedIn", "SUCCESS");
		});
	}

	public bool IsSignedIn() { return m_bSignedIn; }
	public void StartQuickMatch(int minOpponents, int maxOpponents) { Host.Record("MPServices: StartQuickMatch " + minOpponents + " " + maxOpponents); }
	public void InvitePlayers(int minOpponents, int maxOpponents) { Host.Record("MPServices: InvitePlayers " + minOpponents + " " + maxOpponents); }
	public void ShowInvites() { Host.Record("MPServices: ShowInvites"); }
	public void AcceptWithNewInvite() { Host.Record("MPServices: AcceptWithNewInvite"); }
	public void PassMessageData(string roomId, string message) { Host.Record("MPServices: PassMessageData " + roomId + " " + message); }
	public void LeaveRoom(string roomId) { Host.Record("MPServices: LeaveRoom " + roomId); }
	public void UnlockAchievement(string achievementId) { Host.Record("MPServices: UnlockAchievement " + achievementId); }
	public void ShowAchievements() { Host.Record("MPServices: ShowAchievements"); }
}
