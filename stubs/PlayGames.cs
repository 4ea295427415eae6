// Stand-in for the Google Play Games plug-in (sign-in, leaderboards), not the service. It shows each report it
// gets and answers success only for a signed-in user: the game has no sign-in, so it answers false.
using System;
using UnityEngine;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {

	public class PlayGamesPlatform : ISocialPlatform {

		/// <summary>
		/// Returns nothing here; the plug-in's Activate returns the platform.
		/// </summary>
		public static void Activate() {
			Social.Active = new PlayGamesPlatform();
			Console.WriteLine("Play Games activated");
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			Responder("leaderboard " + board + ": " + score, callback);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Responder("achievement " + achievementID + ": " + progress, callback);
		}

		void Responder(string informe, Action<bool> callback) {
			Console.WriteLine("Play Games " + informe + (Usuario.conectado ? " -> posted" : " -> refused, not signed in"));
			callback(Usuario.conectado);
		}
	}
}

namespace GooglePlayGames.BasicApi {

	// the game has no sign-in: no user is ever signed in
	internal static class Usuario {
		internal static readonly bool conectado = false;
	}
}
