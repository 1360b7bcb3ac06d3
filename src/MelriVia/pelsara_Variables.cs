/*
 * Global static state shared by the whole game. It holds damage and platform enums, string
 * constants, camera references, settings, VR and UI input flags, cached coroutine waits, sound
 * delegates and team tables. Because every member is static, any component reads and writes the
 * same values without needing an instance. The only logic is the team constructor, which sizes its
 * ID arrays, and New_Blinder_Scale, which lowers the shared VR scale and raises needToSetNewScale.
 */
using UnityEngine;

namespace MelriVia
{
	public class pelsara_Variables : MonoBehaviour
	{
		/// <summary>
		/// Damage_Info and the impact-effect asset both use this enum, and the Photon sender casts
		/// it to a byte, so keep the member count within 256.
		/// </summary>
		public enum Damage_Type
		{
			Bullet,
			Knife,
			Melee,
			Explosive,
			Fire,
			Gas,
			Ballistic_Impact,
			Storm,
			Fall,
			VehicleImpact,
			Rocket,
			EMP,
		}

		public enum platformType
		{
			PC,
			Playstation4,
			Playstation5,
			Rift,
			Vive,
			Index,
		}
		
		public delegate void CB_Game_Event();
		public delegate void CB_Sound_Event(pelsara_Sound soundToPlay);
		public delegate void CB_Play_Sound(pelsara_Sound soundToPlay);
		
		
		/// <summary>
		/// These are compile-time constants, so code that uses them gets the values baked in and
		/// does not allocate new strings.
		/// </summary>
		public const string string_empty = "";
		public const string string_newline = "\n";
		public const string string_Underscore = "_";
		public const string string_Dash = " - ";
		public const string string_Yes = "Yes";
		public const string string_No = "No";
		public const string string_Player_Number = "Player #";
		
		/// <summary>
		/// Both camera references stay null until some code assigns them, so readers must handle
		/// null before the camera exists.
		/// </summary>
		public static Transform mainPlayerCameraTransform;
		public static Camera mainPlayerCamera;
		
		public static bool systemDialogOpen = false;
		public static bool windowOpen = false;
		public static bool vignetteActive = false;
		public static bool isGamePlayActiveAndNotPaused = false;
		public static int teamFFA = 0;
		
		/// <summary>
		/// A value of -1 means no online index has been set yet.
		/// </summary>
		public static int localPlayerOnlineIndex = -1;
		public static int localPlayerTeamID = 0;
		public static int localPlayerSquadID = 0;
		
		public static int MAX_PLAYERS_IN_GAMEPLAY = 64;
		
		/// <summary>
		/// The ally limit is written as 50 * 50 = 2500, but the enemy limit is the plain value 675.
		/// Keep both on the same squared scale if either one changes.
		/// </summary>
		public static float maxNameTagViewDistanceSqrEnemy = 675f;
		public static float maxNameTagViewDistanceSqrAlly = 50 * 50;

		/// <summary>
		/// This is computed once at class load and comes to about 0.577.
		/// </summary>
		public static float cameraFOV_Tangent = (float) (1 / 1.73205080757);
		
		/// <summary>
		/// These WaitForSeconds objects are created once and shared, so coroutines can yield them
		/// again and again without allocating a new wait each time.
		/// </summary>
		public static WaitForSeconds waitFor30FPS = new WaitForSeconds(1 / 30f);
		public static WaitForSeconds waitFor60FPS = new WaitForSeconds(1 / 60f);
		public static WaitForSeconds waitForQuarterSecond = new WaitForSeconds(0.25f);
		public static WaitForSeconds waitForHalfSecond = new WaitForSeconds(0.5f);
		public static WaitForSeconds waitFor1Second = new WaitForSeconds(1f);
		public static WaitForSeconds waitFor10Seconds = new WaitForSeconds(10f);

		/// <summary>
		/// This starts as an empty method rather than null, so callers can invoke
		/// command_Play_Sound before any real sound handler has been assigned.
		/// </summary>
		public static CB_Play_Sound command_Play_Sound = null_function_Play_Sound;
		public static void null_function_Play_Sound(pelsara_Sound soundToPlay)
		{
		}

		/// <summary>
		/// Unlike command_Play_Sound, these events start out null, so a caller must check for null
		/// before invoking them.
		/// </summary>
		public static CB_Game_Event event_Recenter_Performed = null;
		public static CB_Game_Event event_Settings_Loaded = null;
		public static CB_Sound_Event event_Play_Sound;
		public static CB_Sound_Event event_Stop_Sound;

		//VR
		public static bool inVehicle = false;
		public static bool vrHeadsetOutOfRange = false;
		public static bool vrHeadsetOutOfRangeLocked = false;
		
		public static bool vrMode = false;
		public static bool vrAutoTurn = true;
		public static bool vrAutoMove = true;
		public static bool vrUseLookMove = true;
		public static bool vrGunInGeometry = false;
		public static bool vrUseCameraLimits = true;
		public static bool vrUseRealisticGrenadeThrow = false;
		public static bool vrScopeRealisticEffect = true;
		public static bool vrUseWeaponMove = false;
		public static bool vrRotatePlayerWithHeadset = true;
		public static bool vrGrippingWithNonDominantHand = false;
		public static bool vrHoldButtonToGrip = false;
		/// <summary>
		/// The byte type limits each of these caps to the range 0–255.
		/// </summary>
		public static byte maxPlayersToAnimate = 5;
		public static byte maxPlayersToAnimteInVr = 3;
		public static byte maxPlayersToAnimateHighEndHardwareMode = 10;
		public static byte maxPlayersToAnimteInVrHighEndHardwareMode = 6;

		public static float vrHeadsetBlockingTimer = 0.0f;
		public static float vrGunBlockingTimer = 0.0f;
		public static float vrWeaponAngle = 0.0f;
		public static float vrLookAngle = 0.0f;
		public static float vrWeaponXDistance = 0.0f;
		public static float vrAutoRotate = 0.0f;
		public static float vrBlinderMovementValue = 1.0f;
		public static float vrBlinderJumpingValue = 1.0f;
		public static float vrBlinderVehiclesValue = 1.0f;
		public static float vrBlinderOrientationValue = 1.0f;
		public static float vrBlackLevel = 0.0275f;

		public static float vrHeightMovementTolerance = 0.15f;
		public static float vrRotatePlayerWithHeadsetThreshold = 5.0f;
		public static float maxDistanceForPlayerAnimationsToRun = 50.0f;
		public static float vrWeaponScale = 1.0f;
		public static float vrWeaponScaleGlobalAdjust = 0.5f;

		public static bool vrUseForceTube = false;
		public static bool needToSetNewScale = false;
		public static float scaleRange = 1.0f;
		public static float currentScale = 1.0f;
		public static bool vrUseBlinders = false;
		public static bool vrUseSnapTurn = false;
		public static bool seenVrCalibrateMessage = false;
		public static float vrMovementScale = 1.0f;
		
		//Settings
		public static bool useInputSmoothing = true;
		public static bool swapTriggers = false;
		public static bool shotVibration = true;
		public static bool holdToRun = false;
		public static bool swapSticks = false;
		public static bool rumbleEnabled = true;
		public static bool soundMusicEnabled = false;
		public static bool soundEnabled = true;
		public static bool startingGame = false;
		public static bool backgroundSoundsEnabled = true;
		public static bool characterVoiceEnabled = true;
		public static bool announcerEnabled = true;

		public static sbyte invertY = 1;
		public static float controllerSensitivity = 1.0f;
		public static float IronSights_Sensitivity = 1.0f;
		public static float inputSmoothing = 3;
		public static float rudderMovementSensitivity = 1.7747280597686768f;
		public static float rudderTurnSensitivity = 0.7534804344177246f;

		//UI
		public static bool uiSelectPressed = false;
		public static bool uiSelectHeld = false;
		public static bool uiBackPressed = false;
		public static bool uiButton2Pressed = false;
		public static bool uiButton3Pressed = false;

		public static bool uiUpPressed;
		public static bool uiDownPressed;
		public static bool uiLeftPressed;
		public static bool uiRightPressed;
		
		public static bool uiTabLeftPressed;
		public static bool uiTabRightPressed;
		public static float uiStickX = 0.0f;
		public static float uiStickY = 0.0f;

		public static float infinity = Mathf.Infinity;
		
		
		/// <summary>
		/// This is a plain class, so each Damage_Info passed around is a shared reference and a
		/// change made by one holder is seen by all the others.
		/// </summary>
		public class Damage_Info
		{
			public float amount;
			public Damage_Type typeOfDamage;
			public int onlinePlayerIndex;
			public int team;
			public int weaponID;
			public GameObject objectHit;
		}

		/// <summary>
		/// By default there is one team built with the constructor's defaults: id 0, 32 player
		/// slots, name "Team", short name "0", and one squad of 4 slots.
		/// </summary>
		public static team_manager_team[] teams =
		{
			new team_manager_team()
		};
		
		public class team_manager_team
		{
			public string teamName;
			public string teamNameShort;
			public bool needToSendScore;
			public bool finalScore;

			public int numSquads;
			public int id;
			public int playersPerSquad;
			public int playerCount;
			public int maxPlayers;
			public int score;

			public int[] playerNetworkIDs;
			public team_squad[] squads;
			
			/// <summary>
			/// The constructor starts playerCount at 0 and allocates every array up front. A
			/// negative maxTeamPlayers, numTeamSquads or numPlayersPerSquad makes the array
			/// allocation throw an OverflowException.
			/// </summary>
			public team_manager_team(int newID = 0, int maxTeamPlayers = 32, string newTeamName = "Team", string shortName = "0", int numTeamSquads = 1, int numPlayersPerSquad = 4)
			{
				id = newID;
				maxPlayers = maxTeamPlayers;
				playerCount = 0;
				teamName = newTeamName;
				teamNameShort = shortName;
				// The player ID array is sized to maxPlayers, so a team has a fixed number of
				// slots, 32 by default.
				playerNetworkIDs = new int[maxPlayers];
				numSquads = numTeamSquads;
				playersPerSquad = numPlayersPerSquad;
				squads = new team_squad[numSquads];

				// Each squad gets its own ID array of playersPerSquad slots. Squads are named by
				// their index as a string, so three squads are named "0", "1" and "2".
				for (int a = 0; a < numSquads; a++)
				{
					squads[a] = new team_squad();
					squads[a].playerNetworkIDs = new int[playersPerSquad];
					squads[a].squadNameShort = a.ToString();
				}
			}
		}
		
		public class team_squad
		{
			public int playerCount;
			public int[] playerNetworkIDs;
			public string squadNameShort;
		}
		
		/// <summary>
		/// This lowers the shared VR scale toward a blinder-adjusted value, but only when the
		/// vignette is active, VR mode is on, and newScale is below 1. Otherwise the call does
		/// nothing.
		/// </summary>
		public static void New_Blinder_Scale(float newScale, float blinderStrength)
		{
			if(vignetteActive && newScale < 1.0f && vrMode)
			{
				// Example: with scaleRange 1, blinderStrength 0.5 and newScale 0.4, blinderOffset
				// is 0.5 and the result is (1 − 0.5) + 0.4 × 0.5 = 0.7. A negative newScale is
				// clamped to 0, which gives 0.5.
				float blinderOffset = blinderStrength * scaleRange;
				newScale = (scaleRange - blinderOffset) + (newScale < 0 ? 0 : newScale) * blinderOffset;
				// The scale keeps the smaller of the old and new values, so this method can only
				// lower currentScale and never raises it. If currentScale is 1 and the result is
				// 0.7, currentScale becomes 0.7.
				currentScale = newScale > currentScale ? currentScale : newScale;
				// The flag is set whenever the conditions above pass, even when currentScale did
				// not change.
				needToSetNewScale = true;
			}
		}
	}
}
