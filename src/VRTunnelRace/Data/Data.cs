using System;
using System.Collections.Generic;

namespace VRTunnelRace.Data {
	// The player's saved progress. The record distance is kept apart, in PlayerPrefs
	[Serializable]
	public class Data {
		public bool isVRData;
		public bool isBoughtPro;
		public bool isBoughtNoAds;
		public bool isBoughtTheme1;
		public bool isBoughtTheme2;
		public bool isBoughtTheme3;
		public bool isBoughtSkylight;

		public int IndexThemeTypeChoose;
		// One row a theme (Classic, Sci-fi, Matrix, Soccer), one entry a texture: is it in the tunnel
		public List<List<bool>> IndexThemeStatus;

		public int IndexSkylight;
		public int CreditRewards;
		public bool isRate;
	}
}
