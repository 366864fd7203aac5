/*
 * Declares a game services demo class based on NPDisabledFeatureDemo. It holds inspector settings
 * and selection state for leaderboards and achievements but defines no behaviour.
 */
using UnityEngine;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins.Demo
{
	public class GameServicesDemo : NPDisabledFeatureDemo
	{
		#region Properties

		[SerializeField, HeaderAttribute("Leaderboard Properties")]
		private eLeaderboardTimeScope   m_timeScope;

		private Leaderboard     m_curLeaderboard;
		private string          m_curLeaderboardGID;
		private string          m_curAchievementGID;

		[SerializeField]
		private int             m_maxScoreResults			= 20;
		/// <summary>
		/// Both indices start at -1, before any element of the ID lists, which start empty rather
		/// than null.
		/// </summary>
		private int             m_curLeaderboardGIDIndex    = -1;
		private string[]        m_leaderboardGIDList        = new string[0];
		private int				m_curAchievementGIDIndex    = -1;
		private string[]		m_achievementGIDList        = new string[0];

		#endregion
	}
}
