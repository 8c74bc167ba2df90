using UnityEngine;

/// <summary>
/// Single-scene state machine: Update drives gameplay by currentState, OnGUI draws the buttons for
/// the menu, finale, loss and trial-end states and is the only place that leaves them.
/// </summary>
public class OldRCM : MonoBehaviour {

	public GoogleMobileAdsScript googleMobileAdsScript;

	#region game-state-related variables

	private const int stateMainMenu = 0;
	private const int stateWaitingToStart = 1;
	private const int statePlaying = 2;
	private const int stateViewingEndGameResults = 3;
	private const int statePrepMainMenu = 4;
	private const int stateEndTrialForNook = 5;
	private const int statePrepWaitingToStart = 6;
	private const int stateScreenSectionSlide = 7;
	private const int stateShowingFinale = 8;
	private const int stateShowingInfo = 9;

	/// <summary>
	/// Starting in the prep state makes the first Update build the menu, so no separate
	/// initialisation of the board is needed.
	/// </summary>
	public int currentState = statePrepMainMenu;

	private bool ranInitialPrepWaitingToStart = false;
	private bool ranInitialPrepEndGameResults = false;
	private bool ranInitialPrepShowingFinale = false;
	private bool allObjectsInPlaceForFinale = false;

	private int playerScore;		// score for the current game
	private int bestScore;			// high score, loaded from PlayerPrefs at start and saved as soon as the player surpasses it
	private int currentLevel;		// level, which is really just displayed in the GUI using a sprite

	private float gameStartTime;	// time of the player's first successful jump
	private float gameEndTime;		// timer to check how long it takes the player to reach the goal score

	private int playerSeconds;
	private int bestSeconds;
	
	#endregion

	#region rope and brick variables & stuff

	/// <summary>
	/// Grid indexed [column, row]; row 0 is the top of the screen and row 8 the bottom. A 1 marks a
	/// rope cell, 0 empty. Row 8 has no renderer; it only feeds the "brick above a rope" check for
	/// row 7.
	/// </summary>
	private int[,] screenSections = new int[3,9];

	public Sprite rope;
	public Sprite brick;
	public Sprite balloon;

	public SpriteRenderer[] screenSectionsRenderers0 = new SpriteRenderer[8];
	public SpriteRenderer[] screenSectionsRenderers1 = new SpriteRenderer[8];
	public SpriteRenderer[] screenSectionsRenderers2 = new SpriteRenderer[8];

	public SpriteRenderer spriteRendererKittyOnGround;
	/// <summary>
	/// Row a tap is tested against. ShiftScreenSectionsDownOne also uses it to decide how many top
	/// rows to blank near goalScore.
	/// </summary>
	private int heightToJumpTo = 4;

	#endregion

	#region sit-wave-related variables

	public Sprite stand;
	public Sprite[] sitWave = new Sprite[2];
	private int indexSitWave = 0;
	private float delayBetweenUpdatesSitWave = 1.0f;
	private float timeToUpdateSitWave = 0.0f;

	#endregion

	#region taps and level-title variables

	public GameObject taps;
	public Animator animatorTaps;

	public Transform levelTitleTransform;
	public Animator animatorLevelTitle;
	public SpriteRenderer levelTitleDigit1;	// need three digits for the level, default will be 000
	public SpriteRenderer levelTitleDigit2;	
	public SpriteRenderer levelTitleDigit3;	

	public SpriteRenderer playerScoreDigit1;	// need three digits for the score in the titles, so it doesn't shift. default will be 000
	public SpriteRenderer playerScoreDigit2;
	public SpriteRenderer playerScoreDigit3;
	public SpriteRenderer bestScoreDigit1;
	public SpriteRenderer bestScoreDigit2;
	public SpriteRenderer bestScoreDigit3;

	public GameObject secondsTitle;
	public GameObject bestSecondsTitle;
	public SpriteRenderer secondsDigit1;	
	public SpriteRenderer secondsDigit2;	
	public SpriteRenderer secondsDigit3;	
	public SpriteRenderer bestSecondsDigit1;	
	public SpriteRenderer bestSecondsDigit2;	
	public SpriteRenderer bestSecondsDigit3;

	public Sprite[] numbersGreen;
	public Sprite[] numbersPurple;
	public Sprite[] numbersBlack;

	private float spacerForTitleScores = 0.2f;

	#endregion

	#region animator-related variables
	
	public Sprite kittySurprised;
	public Sprite kittyJump;

	/// <summary>
	/// Field initialisers may reference the const rope X values; they must stay in column order 0,
	/// 1, 2 to match the tap column index.
	/// </summary>
	private Vector3[] kittyClimbRopePositions =
	{
		new Vector3(rope0X, kittyClimbYValue, 0.0f),
		new Vector3(rope1X, kittyClimbYValue, 0.0f),
		new Vector3(rope2X, kittyClimbYValue, 0.0f)
	};
	private float[] kittyClimbRopeXPositions =
	{
		rope0X,
		rope1X,
		rope2X
	};

	public Sprite[] kittyClimbSprites = new Sprite[2];
	public Transform kittyClimbTransform;
	public SpriteRenderer kittyClimbSpriteRenderer;
	private int kittyClimbCurrentSpriteIndex;
	private int kittyCurrentRopeNumber = 0;
	private const float kittyClimbYValue = -2.5f;

	public Animator kittyClimbAnimator;
	
	public GameObject fallingStreaks;
	
	#endregion
	
	#region rising-cloud-related variables
	
	public GameObject title;
	public GameObject titleScore;
	public GameObject titleBest;
	public GameObject titleGameOver;
	public GameObject credits;
	
	public GameObject timeBarLeftParent;
	public Transform timeBarLeftScaler;
	
	#endregion
	
	#region sound-related variables
	
	public AudioSource audioSourceBackgroundMusic;
	public AudioSource audioSourceSoundEffects;
	public AudioSource audioSourceLongWind;
	public AudioSource audioSourceApplause;
	
	public AudioClip[] swooshes;
	public AudioClip[] meows;
	public AudioClip finalSwoosh;
	public AudioClip buttonClick;
	
	#endregion
	
	#region clouds-in-the-background-and-camera-color-related variables

	public GameObject clouds;
	public Transform[] cloudTransforms;
	private float[] cloudSpeeds = {0.5f, 0.75f, 1.0f};
	private float cloudMaxX = 6.0f;
	private float cloudStartX = -6.0f;
	private float cloudMinY = 3.0f;
	private float cloudMaxY = 4.0f;
	private float cloudMinSpeed = 0.6f;
	private float cloudMaxSpeed = 1.6f;

	public Camera mainCamera;
	private Color32 cameraOriginalBackgroundColor = new Color32(67, 164, 255, 255);
	private Color32 cameraFinalBackgroundColor = new Color32(0, 0, 0, 255);

	#endregion

	#region camera-title-related variables
		
	private float timeToMoveTitleOutOfScreen = 0.5f;
	private float timeStartedMovingTitleOutOfScreen = 0.0f;
	private float timeSpentMovingTitleOutOfScreen = 0.0f;
	private float percentCompleteMoveTitleOutOfScreen = 0.0f;
	private float currentYMoveTitleOutOfScreen = 0.0f;
	private float goalYMoveTitleOutOfScreen = 10.0f;
	private float startYMoveTitleOutOfScreen = 0.8f;

	#endregion
	
	#region screen-section-related variables

	public GameObject visualScreenSections;

	private float timeToMoveScreenSectionsDown = 0.1f;
	private float timeStartedMovingScreenSectionsDown = 0.0f;
	private float timeSpentMovingScreenSectionsDown = 0.0f;
	private float percentCompleteMoveScreenSectionsDown = 0.0f;
	private float startYMoveScreenSectionsDown = 0.0f;
	private float currentYMoveScreenSectionsDown = 0.0f;
	private float goalYMoveScreenSectionsDown = -2.0f;
	private const float distanceToMoveCloudsDown = 0.25f;
	private float timeToMoveScreenSectionsDownForFinale = 1.5f;

	#endregion

	#region homing-move-kitty-climb-between-ropes-related variables

	private float timeToMoveKittyClimbBetweenRopes = 0.1f;
	private float timeStartedMovingKittyClimbBetweenRopes = 0.0f;
	private float timeSpentMovingKittyClimbBetweenRopes = 0.0f;
	private float percentCompleteMoveKittyClimbBetweenRopes = 0.0f;
	private float startXMoveKittyClimbBetweenRopes = 0.0f;
	private float currentXMoveKittyClimbBetweenRopes = 0.0f;
	private float goalXMoveKittyClimbBetweenRopes = -2.0f;

	#endregion

	#region prefs-and-music/sound-effects-on/off-variables

	private string prefsBestScore = "prefBestScore";
	private string prefsBestSeconds = "prefsBestSeconds";
	private string prefsMusicOn = "prefsMusicOn";
	private string prefsSoundEffectsOn = "prefsFXOn";
	private bool musicOn = true;
	private bool soundEffectsOn = true;

	#endregion

	#region nook-stuff

	bool nookVersion = false;
	bool nookTrial = false;
	private int nookScoreLimit = 75;

	#endregion

	#region game-settings

	private const int goalScore = 200;
	private const int numberOfLevels = 10;
	private const int scorePerLevel = 20;
	private float goalYMoveCloudsDown = 0.0f;
	private float startYMoveCloudsDown = 0.0f;
	private float currentYMoveCloudsDown = 0.0f;
	private const float rope0X = -2.4f;
	private const float rope1X = 0.0f;
	private const float rope2X = 2.4f;
	/// <summary>
	/// Sky fades from score 40 over 66 hits, reaching full black at 40 + 66 = 106.
	/// </summary>
	private int scoreToStartFadingBackgroundColor = 40;
	private int numberOfScoresToFadeBackgroundColor = 66;
	private float startingTimeLeft = 5.0f;
	private float maxTimeLeft = 10.0f;
	private float currentTimeLeft;
	private float percentOfTimeBarLeft;

	// game timer
	private float timeGameStarted;	
	private float timeGameEnds;

	// bonus-time settings
	private int[] addedTimeScoreSections = new int[21];
	private float[] addedTimeValues = new float[21];
	/// <summary>
	/// Bonus per hit at section i is 0.32 - 0.02*i, e.g. 0.32s below score 0... effectively 0.30s
	/// for scores 1-19, 0.12s for scores 181-199.
	/// </summary>
	private float initialSecondsToAdd = 0.32f;
	private float timeToReduceAddedTimeByEachLevel = 0.02f;
	
	#endregion

	#region gui-assets + stuff

	public Texture texturePlay;
	public Texture textureRestart;
	public Texture textureInfo;
	public Texture textureMusic;
	public Texture textureMusicOff;
	public Texture textureFX;
	public Texture textureFXOff;

	public GUIStyle buttonStyle;
	public GUIStyle smallText;

	#endregion

	#region localization

	private Lo lo;

	#endregion

	// Use this for initialization
	void Start () {
		lo = new Lo ();
		lo.PrepLocalSystemLanguage ();
		if (!nookVersion) {
			Invoke ("StartGoogleAds", 0.25f);
		} else {
			timeBarLeftParent.transform.position = new Vector3(0.0f, 6.0f, -0.5f);
			timeBarLeftParent.transform.localScale = new Vector3(0.9f, 1.0f);
			titleScore.transform.position = new Vector3(-1.3f, 4.6f, -0.5f);
			titleBest.transform.position = new Vector3(1.3f, 4.6f, -0.5f);
		}
		
		// fill the added time sections
		int indexAddedTimeBonusSections = 0;
		// Section i covers scores below i*20; i runs 0..10 so the last bound is 200, which equals
		// goalScore.
		for (indexAddedTimeBonusSections = 0; indexAddedTimeBonusSections <= 10; indexAddedTimeBonusSections++) {
			addedTimeScoreSections[indexAddedTimeBonusSections] = indexAddedTimeBonusSections * 20;
			addedTimeValues[indexAddedTimeBonusSections] = initialSecondsToAdd - (indexAddedTimeBonusSections * timeToReduceAddedTimeByEachLevel);
		}
		
		// initialize size of hud text
		smallText.fontSize = Mathf.CeilToInt (Screen.width / 30.0f);
		buttonStyle.fontSize = Mathf.CeilToInt (Screen.width / 20.0f);

		// Missing prefs default to 1, so music and sound start on for a first run.
		musicOn = 1 == PlayerPrefs.GetInt (prefsMusicOn, 1);
		soundEffectsOn = 1 == PlayerPrefs.GetInt (prefsSoundEffectsOn, 1);

		if (musicOn) {
			audioSourceBackgroundMusic.Play ();
		}

		// initialize the sit wave
		timeToUpdateSitWave = Time.time + delayBetweenUpdatesSitWave;
	}

	private void StartGoogleAds() {
		googleMobileAdsScript.StartShowingAds ();
	}
	
	// Update is called once per frame
	void Update () {

		// quit on escape
		if (Input.GetKeyUp (KeyCode.Escape)) {
			Application.Quit();
		}

		// update the background clouds
		UpdateDriftingClouds();
	
		// game main loop
		switch (currentState) {
		
		// Runs exactly once per return to the menu and then moves on, so every field the next game
		// relies on must be reset here, including the one-shot flags at the end.
		case statePrepMainMenu:
			
			// stop the 'losing' sounds
			audioSourceLongWind.Stop();
			audioSourceApplause.Stop();
			
			// setup the variables for the game
			playerScore = 0;
			bestScore = PlayerPrefs.GetInt(prefsBestScore, 0);
			currentLevel = 1;
			percentCompleteMoveTitleOutOfScreen = 0.0f;
			currentYMoveTitleOutOfScreen = startYMoveTitleOutOfScreen;
			title.transform.position = new Vector3(0.0f, currentYMoveTitleOutOfScreen);
			clouds.transform.position = Vector3.zero;
			startYMoveScreenSectionsDown = 0.0f;
			goalYMoveScreenSectionsDown = -2.0f;
			visualScreenSections.SetActive (true);
			visualScreenSections.transform.position = Vector3.zero;
			
			// set score and best score title to current values
			ConvertNumberToThreeDigitCenteredSpriteSet(ref playerScoreDigit1, ref playerScoreDigit2, ref playerScoreDigit3, playerScore, numbersBlack, spacerForTitleScores);
			ConvertNumberToThreeDigitCenteredSpriteSet(ref bestScoreDigit1, ref bestScoreDigit2, ref bestScoreDigit3, bestScore, numbersPurple, spacerForTitleScores);
			
			// update the background clouds single time to get rid of sudden jerking start
			for (int indexCloudTransforms = 0; indexCloudTransforms < cloudTransforms.Length; indexCloudTransforms++) {
				cloudTransforms[indexCloudTransforms].position = new Vector3(Random.Range(cloudStartX, cloudMaxX), Mathf.Clamp(cloudTransforms[indexCloudTransforms].position.y + Random.Range (-0.5f, 0.5f), cloudMinY, cloudMaxY));
				cloudSpeeds[indexCloudTransforms] = Random.Range(cloudMinSpeed, cloudMaxSpeed);
			}
			
			// Clear first: PopulateInitialScreenSections only writes rows 0..4 and the bottom
			// three, leaving row 5 from the previous game otherwise.
			PopulateScreenSectionsWithAllEmptySpaces ();
			PopulateInitialScreenSections ();
			VisualizeScreenSections();
			
			spriteRendererKittyOnGround.enabled = true;
			kittyClimbSpriteRenderer.enabled = false;
			kittyClimbAnimator.enabled = false;
			
			fallingStreaks.SetActive(false);
			taps.SetActive(false);
			
			// turn off elements that shouldn't appear on the main menu
			clouds.SetActive(true);
			titleScore.SetActive(false);
			titleBest.SetActive(false);
			secondsTitle.SetActive (false);
			bestSecondsTitle.SetActive (false);
			titleGameOver.SetActive(false);
			title.SetActive(true);
			credits.SetActive (false);

			timeBarLeftParent.SetActive (false);
			currentTimeLeft = startingTimeLeft;

			// make sure camera background color is set back to beginning sky color
			mainCamera.backgroundColor = cameraOriginalBackgroundColor;
			
			// reset these helpers
			ranInitialPrepWaitingToStart = false;
			ranInitialPrepEndGameResults = false;
			ranInitialPrepShowingFinale = false;
			allObjectsInPlaceForFinale = false;
			
			// all finished, in the main menu
			currentState = stateMainMenu;
			break;
		
		case stateMainMenu:
			UpdateTimedSpriteArray(sitWave, ref indexSitWave, ref timeToUpdateSitWave, delayBetweenUpdatesSitWave, spriteRendererKittyOnGround);
			break;
		
		case statePrepWaitingToStart:
			
			// First frame only stamps the start time; the title slide begins on the next frame.
			if (!ranInitialPrepWaitingToStart) {
				
				ranInitialPrepWaitingToStart = true;
				timeStartedMovingTitleOutOfScreen = Time.time;
				percentCompleteMoveTitleOutOfScreen = 0.0f;
				
			} else {
				
				// continue to move title up off the screen
				if (percentCompleteMoveTitleOutOfScreen < 1.0f) {
					
					timeSpentMovingTitleOutOfScreen = Time.time - timeStartedMovingTitleOutOfScreen;
					percentCompleteMoveTitleOutOfScreen = timeSpentMovingTitleOutOfScreen / timeToMoveTitleOutOfScreen;

					// if the title is still not completely gone, update its position...
					if (percentCompleteMoveTitleOutOfScreen < 1.0f) {
						currentYMoveTitleOutOfScreen = startYMoveTitleOutOfScreen + ((goalYMoveTitleOutOfScreen - startYMoveTitleOutOfScreen) * percentCompleteMoveTitleOutOfScreen);
					}
					// and then completely get rid of it to avoid any extra calulations
					else {
						percentCompleteMoveTitleOutOfScreen = 1.0f;
						currentYMoveTitleOutOfScreen = goalYMoveTitleOutOfScreen;
					}
					
					// finally shift it off the screen
					title.transform.position = new Vector3(0.0f, currentYMoveTitleOutOfScreen);
					
				} else {
					
					spriteRendererKittyOnGround.sprite = stand;
					taps.SetActive(true);
					animatorTaps.Play ("taps bounce");
					titleScore.SetActive(true);
					titleBest.SetActive(true);
					timeBarLeftParent.SetActive(true);
					// Shows the starting time as a fraction of the max, e.g. 5 / 10 fills half the
					// bar.
					timeBarLeftScaler.localScale = new Vector3(currentTimeLeft / maxTimeLeft, 1.0f);

					// display scores for the jump
					currentState = stateWaitingToStart;
				}
				
			}
			
			break;
		
		case stateWaitingToStart:
			
			// if a button is clicked...
			if (Input.GetMouseButtonDown(0)) {
				
				// determine which button was pressed
				// left button?
				int buttonNumber = 0;
				// Screen.width / 3 is integer division, so on a width not divisible by 3 the
				// columns differ by a pixel; a tap exactly on a boundary goes to the left column.
				if (Input.mousePosition.x <= Screen.width / 3) {
					buttonNumber = 0;
				}
				// middle button?
				else if ((Input.mousePosition.x > Screen.width / 3) && (Input.mousePosition.x <= ((Screen.width / 3) * 2))) {
					buttonNumber = 1;
				}
				// probably right button?
				else {
					buttonNumber = 2;
				}
				
				// set the current kitty climb rope number to this button, for proper awareness
				kittyCurrentRopeNumber = buttonNumber;
				kittyClimbSpriteRenderer.enabled = true;
				
				// was the screen section empty?
				if (screenSections[buttonNumber,heightToJumpTo] == 1) {
					
					// start the game timers!
					gameStartTime = Time.time;

					playerScore++;
					
					// set new score title
					ConvertNumberToThreeDigitCenteredSpriteSet(ref playerScoreDigit1, ref playerScoreDigit2, ref playerScoreDigit3, playerScore, numbersBlack, spacerForTitleScores);
					
					// increment the current sprite index to show the next sprite in the kitty climb animation
					kittyClimbCurrentSpriteIndex++;
					
					// set this user input's button
					kittyCurrentRopeNumber = buttonNumber;
					
					// if it's too much, loop back to the start
					if (kittyClimbCurrentSpriteIndex >= kittyClimbSprites.Length) {
						kittyClimbCurrentSpriteIndex = 0;
					}
					
					// now show this next sprite
					kittyClimbSpriteRenderer.sprite = kittyClimbSprites[kittyClimbCurrentSpriteIndex];
					
					if (soundEffectsOn) {
						audioSourceSoundEffects.PlayOneShot(swooshes[3]);
					}
					
					currentState = stateScreenSectionSlide;
					percentCompleteMoveScreenSectionsDown = 0.0f;
					timeStartedMovingScreenSectionsDown = Time.time;
					
					// y value for kitty climb is always the same, just need to update the x as it moves between ropes
					currentXMoveKittyClimbBetweenRopes = kittyClimbRopeXPositions[buttonNumber];
					
					startXMoveKittyClimbBetweenRopes = currentXMoveKittyClimbBetweenRopes;
					goalXMoveKittyClimbBetweenRopes = kittyClimbRopeXPositions[buttonNumber];
					
					// for the cool effect of the screen sections descending and the sky falling with them
					currentYMoveCloudsDown = clouds.transform.position.y;
					startYMoveCloudsDown = currentYMoveCloudsDown;
					goalYMoveCloudsDown = currentYMoveCloudsDown - distanceToMoveCloudsDown;
					
					// NOW ACTUALLY START THE GAME
					timeGameStarted = Time.time;
					// From here on the deadline is a fixed time that hits push back;
					// currentTimeLeft is recomputed from it.
					timeGameEnds = timeGameStarted + currentTimeLeft;
					
				}
				// the user probably clicked a rope or a hole instead of a brick
				else {
					// don't even move to the first level
					kittyClimbSpriteRenderer.sprite = kittySurprised;
					kittyClimbTransform.position = kittyClimbRopePositions[buttonNumber];
					PopulateScreenSectionsWithAllEmptySpaces();
					VisualizeScreenSections();
					
					fallingStreaks.SetActive(true);
					// A wrong first tap goes straight to the results screen with score 0, so the
					// best score is never overwritten.
					currentState = stateViewingEndGameResults;
					
				}
				
				// in either case, the user already clicked a button, so stop these guys anyway!
				animatorTaps.Play("taps exit");
				spriteRendererKittyOnGround.enabled = false;
				
			} // end button check if ends
			
			break;
		
		case statePlaying:
			
			if (Input.GetMouseButtonDown(0)) {
				
				// determine which button was pressed
				// left button?
				int buttonNumber = 0;
				if (Input.mousePosition.x <= Screen.width / 3) {
					buttonNumber = 0;
				}
				// middle button?
				else if ((Input.mousePosition.x > Screen.width / 3) && (Input.mousePosition.x <= ((Screen.width / 3) * 2))) {
					buttonNumber = 1;
				}
				// probably right button?
				else {
					buttonNumber = 2;
				}
				
				// was the screen section empty?
				if (screenSections[buttonNumber, heightToJumpTo] == 1) {
					
					// increment score for valid input, and plug it into the score label
					playerScore++;
					
					// set new score title
					ConvertNumberToThreeDigitCenteredSpriteSet(ref playerScoreDigit1, ref playerScoreDigit2, ref playerScoreDigit3, playerScore, numbersBlack, spacerForTitleScores);
					
					// new level achieved?
					if ((playerScore % scorePerLevel) == 0) {
						
						// level numbers 001 to 999 - level is called 1 to 10 here, so math a bit here to match it to the score...
						if (playerScore != goalScore) {
							// After the 20*k-th hit the level becomes k + 1, e.g. score 40 gives
							// level 3. Capped at two digits here since goalScore is 200.
							currentLevel = Mathf.CeilToInt(playerScore / (float) scorePerLevel) + 1;
							ConvertNumberToThreeDigitSpriteSet(ref levelTitleDigit1, ref levelTitleDigit2, ref levelTitleDigit3, currentLevel, numbersGreen);
							
							animatorLevelTitle.Play("slide in and out");
						}
						
					}
					
					// increment the current sprite index to show the next sprite in the kitty climb animation
					kittyClimbCurrentSpriteIndex++;
					
					// if it's too much, loop back to the start
					if (kittyClimbCurrentSpriteIndex >= kittyClimbSprites.Length) {
						kittyClimbCurrentSpriteIndex = 0;
					}
					
					// set this user input's button
					kittyCurrentRopeNumber = buttonNumber;
					
					currentState = stateScreenSectionSlide;
					percentCompleteMoveScreenSectionsDown = 0.0f;
					timeStartedMovingScreenSectionsDown = Time.time;
					
					// save the starting position of the kitty climber, but dont worry about new y positions - theyre all the same!
					startXMoveKittyClimbBetweenRopes = currentXMoveKittyClimbBetweenRopes;
					goalXMoveKittyClimbBetweenRopes = kittyClimbRopeXPositions[buttonNumber];
					
					// for the cool effect of the screen sections descending and the sky falling with them
					currentYMoveCloudsDown = clouds.transform.position.y;
					startYMoveCloudsDown = currentYMoveCloudsDown;
					goalYMoveCloudsDown = currentYMoveCloudsDown - distanceToMoveCloudsDown;
					
					// play meows and set sprites for the kitty climb animation
					if (currentXMoveKittyClimbBetweenRopes == rope0X) {
						
						switch (buttonNumber) {
						case 0:
							kittyClimbSpriteRenderer.sprite = kittyClimbSprites[kittyClimbCurrentSpriteIndex];
							if (soundEffectsOn) {audioSourceSoundEffects.PlayOneShot(swooshes[6]);}
							break;
						case 1:
							kittyClimbTransform.localScale = new Vector3(1.0f, 1.0f);
							kittyClimbSpriteRenderer.sprite = kittyJump;
							if (soundEffectsOn) {audioSourceSoundEffects.PlayOneShot(swooshes[4]);}
							break;
						case 2:
							kittyClimbTransform.localScale = new Vector3(1.0f, 1.0f);
							kittyClimbSpriteRenderer.sprite = kittyJump;
							if (soundEffectsOn) {audioSourceSoundEffects.PlayOneShot(swooshes[2]);}
							break;
						}
						
					} else if (currentXMoveKittyClimbBetweenRopes == rope1X) {
						
						switch (buttonNumber) {
						case 0:
							kittyClimbTransform.localScale = new Vector3(-1.0f, 1.0f);
							kittyClimbSpriteRenderer.sprite = kittyJump;
							if (soundEffectsOn) {audioSourceSoundEffects.PlayOneShot(swooshes[4]);}
							break;
						case 1:
							kittyClimbSpriteRenderer.sprite = kittyClimbSprites[kittyClimbCurrentSpriteIndex];
							if (soundEffectsOn) {audioSourceSoundEffects.PlayOneShot(swooshes[6]);}
							break;
						case 2:
							kittyClimbTransform.localScale = new Vector3(1.0f, 1.0f);
							kittyClimbSpriteRenderer.sprite = kittyJump;
							if (soundEffectsOn) {audioSourceSoundEffects.PlayOneShot(swooshes[4]);}
							break;
						}
						
					} else if (currentXMoveKittyClimbBetweenRopes == rope2X) {
						
						switch (buttonNumber) {
						case 0:
							kittyClimbTransform.localScale = new Vector3(-1.0f, 1.0f);
							kittyClimbSpriteRenderer.sprite = kittyJump;
							if (soundEffectsOn) {audioSourceSoundEffects.PlayOneShot(swooshes[2]);}
							break;
						case 1:
							kittyClimbTransform.localScale = new Vector3(-1.0f, 1.0f);
							kittyClimbSpriteRenderer.sprite = kittyJump;
							if (soundEffectsOn) {audioSourceSoundEffects.PlayOneShot(swooshes[4]);}
							break;
						case 2:
							kittyClimbSpriteRenderer.sprite = kittyClimbSprites[kittyClimbCurrentSpriteIndex];
							if (soundEffectsOn) {audioSourceSoundEffects.PlayOneShot(swooshes[6]);}
							break;
						}
						
					}
					
					// add bonus time for the current score section
					float timeToAdd = 0.0f;
					// Takes the first section whose bound exceeds the score, then forces the loop
					// to exit; e.g. score 45 matches bound 60 at index 3 and adds 0.26s.
					for (int indexScoreSections = 0; indexScoreSections < addedTimeScoreSections.Length; indexScoreSections++) {
						if (playerScore < addedTimeScoreSections[indexScoreSections]) {
							timeToAdd = addedTimeValues[indexScoreSections];
							indexScoreSections = addedTimeScoreSections.Length;
						}
					}
					timeGameEnds += timeToAdd;
					currentTimeLeft = timeGameEnds - Time.time;
					// The deadline is capped so that at most maxTimeLeft (10s) remains.
					if (currentTimeLeft > maxTimeLeft) {
						timeGameEnds = Time.time + maxTimeLeft;
					}
					
					// has the player reached the halfway point?
					if (playerScore >= scoreToStartFadingBackgroundColor) {
						
						// has the player just reached the finale, before it decends to restart the game?
						if (playerScore == 106) {
							
							mainCamera.backgroundColor = cameraFinalBackgroundColor;
														
						} else if (playerScore <= 106) {
							
							// Example: score 73 gives (73 - 40) / 66 = 0.5, halfway between sky
							// blue and black.
							float percentFade = (playerScore - scoreToStartFadingBackgroundColor) / (float) numberOfScoresToFadeBackgroundColor;
							mainCamera.backgroundColor = Color.Lerp(cameraOriginalBackgroundColor, cameraFinalBackgroundColor, percentFade);
							
						}
						
					}
					
				} // end the test to see if what the player clicked was a rung in the ladder or a gap not rung
				else {
					
					// don't increment score for invalid click
					// just show end game results
					
					// don't even move to the first level
					kittyClimbSpriteRenderer.sprite = kittySurprised;
					kittyClimbTransform.position = kittyClimbRopePositions[buttonNumber];
					PopulateScreenSectionsWithAllEmptySpaces();
					VisualizeScreenSections();
					
					fallingStreaks.SetActive(true);
					currentState = stateViewingEndGameResults;
					
				}
				
			} // end the test to see if what the player clicked was even a button anyway
			
			// did the player not make it in time?
			if (Time.time >= timeGameEnds) {
				// stop the timer
				timeBarLeftScaler.localScale = new Vector3(0.0f, 1.0f);
				
				// don't even move to the first level
				kittyClimbSpriteRenderer.sprite = kittySurprised;
				PopulateScreenSectionsWithAllEmptySpaces();
				VisualizeScreenSections();
				
				fallingStreaks.SetActive(true);
				currentState = stateViewingEndGameResults;
			} else {
				// update timer bar
				currentTimeLeft = timeGameEnds - Time.time;
				timeBarLeftScaler.localScale = new Vector3(currentTimeLeft / maxTimeLeft, 1.0f);
			}

			// is it the nook trial?
			if (nookTrial) {
				
				if (playerScore == nookScoreLimit) {
					
					currentState = stateEndTrialForNook;
					
				}
				
			}
			
			break;
		
		case stateScreenSectionSlide:
			
			// move the screen sections down
			if (percentCompleteMoveScreenSectionsDown < 1.0f) {
				
				timeSpentMovingScreenSectionsDown = Time.time - timeStartedMovingScreenSectionsDown;
				percentCompleteMoveScreenSectionsDown = timeSpentMovingScreenSectionsDown / timeToMoveScreenSectionsDown;
				
				// keep updating until the screen sections are in position
				if (percentCompleteMoveScreenSectionsDown < 1.0f) {
					currentYMoveScreenSectionsDown = startYMoveScreenSectionsDown + ((goalYMoveScreenSectionsDown - startYMoveScreenSectionsDown) * percentCompleteMoveScreenSectionsDown);
					
					// also move the player across as well
					currentXMoveKittyClimbBetweenRopes = startXMoveKittyClimbBetweenRopes + ((goalXMoveKittyClimbBetweenRopes - startXMoveKittyClimbBetweenRopes) * percentCompleteMoveScreenSectionsDown);
					
					// also move the clouds down
					currentYMoveCloudsDown = startYMoveCloudsDown + ((goalYMoveCloudsDown - startYMoveCloudsDown) * percentCompleteMoveScreenSectionsDown);
				}
				// obtain precise values for goals when traveling helps complete
				else {
					percentCompleteMoveScreenSectionsDown = 1.0f;
					currentYMoveScreenSectionsDown = goalYMoveScreenSectionsDown;
					currentXMoveKittyClimbBetweenRopes = goalXMoveKittyClimbBetweenRopes;
					currentYMoveCloudsDown = goalYMoveCloudsDown;
				}
				
				visualScreenSections.transform.position = new Vector3(0.0f, currentYMoveScreenSectionsDown, 0.0f);
				
				// update kitty position with new x
				kittyClimbTransform.position = new Vector3(currentXMoveKittyClimbBetweenRopes, kittyClimbYValue);
				
				// update the clouds moving down
				clouds.transform.position = new Vector3(0.0f, currentYMoveCloudsDown, 0.0f);
				
			} else {
				
				// shift down the screen sections!
				ShiftScreenSectionsDownOne();
				
				// return screen sections to top of camera again for next animation (no interpolation so no weird effects show)
				currentYMoveScreenSectionsDown = startYMoveScreenSectionsDown;
				visualScreenSections.transform.position = new Vector3(0.0f, currentYMoveScreenSectionsDown, 0.0f);
				VisualizeScreenSections();
				
				// change the sprite in the kitty climb animation now that it switched platforms
				kittyClimbSpriteRenderer.sprite = kittyClimbSprites[kittyClimbCurrentSpriteIndex];
				
				// start clouds descending like screen sections so the fall looks cool
				clouds.transform.position = new Vector3(0.0f, goalYMoveCloudsDown, 0.0f);
				
				// Checked after the shift so the finale begins with the last rung already in
				// place.
				if (playerScore == goalScore) {
					
					currentState = stateShowingFinale;
					
				} else {
					
					// resume waiting for user to click buttons
					currentState = statePlaying;
					
				}
				
				
			}
			
			break;
		
		case stateViewingEndGameResults:
			
			// if this is the first time the player entered this state, then run through it for the first time so that the
			// timer doesn't stay displayed and no scores get reset after he's finished playing
			if (!ranInitialPrepEndGameResults) {
				
				ranInitialPrepEndGameResults = true;
				
				// test for high score and set PlayerPrefs value
				bestScore = PlayerPrefs.GetInt(prefsBestScore, 0);
				if (playerScore > bestScore) {
					PlayerPrefs.SetInt(prefsBestScore, playerScore);
					bestScore = playerScore;
				}
				
				// set new score titles - already done but just for thoroughness
				ConvertNumberToThreeDigitCenteredSpriteSet(ref playerScoreDigit1, ref playerScoreDigit2, ref playerScoreDigit3, playerScore, numbersBlack, spacerForTitleScores);
				ConvertNumberToThreeDigitCenteredSpriteSet(ref bestScoreDigit1, ref bestScoreDigit2, ref bestScoreDigit3, bestScore, numbersPurple, spacerForTitleScores);
				
				// play sound effects
				if (soundEffectsOn) {
					audioSourceSoundEffects.PlayOneShot(meows[Random.Range(0, 3)]);
					audioSourceLongWind.Play();
				}
				
				titleGameOver.SetActive(true);	// small static appearance of the word "GAME - OVER" after player has lost
				clouds.SetActive(false);
				
			}
			
			break;
			
			case stateShowingFinale:
			
			// Finale reuses the slide fields with a 1.5s duration, a -6 screen drop and a fixed
			// kitty X of 3.
			if (!ranInitialPrepShowingFinale) {
				
				kittyClimbSpriteRenderer.sprite = kittyJump;
				kittyClimbTransform.localScale = new Vector3(1.0f, 1.0f);

				percentCompleteMoveScreenSectionsDown = 0.0f;
				timeStartedMovingScreenSectionsDown = Time.time;
				goalYMoveScreenSectionsDown = -6.0f;
				
				startXMoveKittyClimbBetweenRopes = currentXMoveKittyClimbBetweenRopes;
				goalXMoveKittyClimbBetweenRopes = 3.0f;
				
				currentYMoveCloudsDown = clouds.transform.position.y;
				startYMoveCloudsDown = currentYMoveCloudsDown;
				goalYMoveCloudsDown = currentYMoveCloudsDown - 1.5f;
				
				if (soundEffectsOn) {
					audioSourceSoundEffects.PlayOneShot(finalSwoosh);
					audioSourceApplause.PlayDelayed(1.5f);
				}
				
				// CHECK THE BEST SCORE AND THE TIMER
				bestScore = PlayerPrefs.GetInt(prefsBestScore, 0);
				if (playerScore > bestScore) {
					PlayerPrefs.SetInt(prefsBestScore, playerScore);
					bestScore = playerScore;
				}
				
				// set new score titles - already done but just for thoroughness
				ConvertNumberToThreeDigitCenteredSpriteSet(ref playerScoreDigit1, ref playerScoreDigit2, ref playerScoreDigit3, playerScore, numbersBlack, spacerForTitleScores);
				ConvertNumberToThreeDigitCenteredSpriteSet(ref bestScoreDigit1, ref bestScoreDigit2, ref bestScoreDigit3, bestScore, numbersPurple, spacerForTitleScores);
				
				gameEndTime = Time.time;
				secondsTitle.SetActive(true);
				 bestSecondsTitle.SetActive(true);

				// check to see if player beat his own best time, while setting up the times for the secondsTitle
				playerSeconds = Mathf.FloorToInt(gameEndTime - gameStartTime);
				// Missing prefs give 999, so any first completion becomes the best time. Only a
				// completed run reaches here, so failed runs never set a time.
				bestSeconds = PlayerPrefs.GetInt(prefsBestSeconds, 999);
				
				if (bestSeconds > playerSeconds) {
					PlayerPrefs.SetInt(prefsBestSeconds, playerSeconds);
					bestSeconds = playerSeconds;
				}
				
				// set proper sprites onto the seconds title time and best time
				ConvertNumberToThreeDigitCenteredSpriteSet(ref secondsDigit1, ref secondsDigit2, ref secondsDigit3, playerSeconds, numbersGreen, spacerForTitleScores);
				ConvertNumberToThreeDigitCenteredSpriteSet(ref bestSecondsDigit1, ref bestSecondsDigit2, ref bestSecondsDigit3, bestSeconds, numbersPurple, spacerForTitleScores);
				
				ranInitialPrepShowingFinale = true;
				
			} else if (!allObjectsInPlaceForFinale) {

				// move the stuff down...
				
				// move the screen sections down
				if (percentCompleteMoveScreenSectionsDown < 1.0f) {
					
					timeSpentMovingScreenSectionsDown = Time.time - timeStartedMovingScreenSectionsDown;
					percentCompleteMoveScreenSectionsDown = timeSpentMovingScreenSectionsDown / timeToMoveScreenSectionsDownForFinale;
					
					// keep updating until the screen sections are in position
					if (percentCompleteMoveScreenSectionsDown < 1.0f) {
						currentYMoveScreenSectionsDown = startYMoveScreenSectionsDown + ((goalYMoveScreenSectionsDown - startYMoveScreenSectionsDown) * percentCompleteMoveScreenSectionsDown);
						
						// also move the player across as well
						currentXMoveKittyClimbBetweenRopes = startXMoveKittyClimbBetweenRopes + ((goalXMoveKittyClimbBetweenRopes - startXMoveKittyClimbBetweenRopes) * percentCompleteMoveScreenSectionsDown);
						
						// also move the clouds down
						currentYMoveCloudsDown = startYMoveCloudsDown + ((goalYMoveCloudsDown - startYMoveCloudsDown) * percentCompleteMoveScreenSectionsDown);
					}
					// obtain precise values for goals when traveling helps complete
					else {
						percentCompleteMoveScreenSectionsDown = 1.0f;
						currentYMoveScreenSectionsDown = goalYMoveScreenSectionsDown;
						currentXMoveKittyClimbBetweenRopes = goalXMoveKittyClimbBetweenRopes;
						currentYMoveCloudsDown = goalYMoveCloudsDown;
					}
					
					visualScreenSections.transform.position = new Vector3(0.0f, currentYMoveScreenSectionsDown, 0.0f);
					
					// update kitty position with new x
					kittyClimbTransform.position = new Vector3(currentXMoveKittyClimbBetweenRopes, kittyClimbYValue);
					
					// update the clouds moving down
					clouds.transform.position = new Vector3(0.0f, currentYMoveCloudsDown, 0.0f);
					
				} else {
					allObjectsInPlaceForFinale = true;
					kittyClimbTransform.position = new Vector3(currentXMoveKittyClimbBetweenRopes, -3.7f);
					kittyClimbAnimator.enabled = true;
				}
				
			}
			
			break;
			
			case stateShowingInfo:
			// guess I don't need a whole separate scene loaded just for info - this will work for now
			 credits.SetActive (true);
			spriteRendererKittyOnGround.enabled = false;
			clouds.SetActive (false);
			title.SetActive (false);
			visualScreenSections.SetActive (false);
			
			if (Input.GetMouseButtonDown (0)) {
				PlayButtonClickSound();
				currentState = statePrepMainMenu;
			}
			
			break;
			}
		
	}
	
	/// <summary>
	/// Moves every column down one row (row 8 is discarded), then draws a new random top row with
	/// exactly one rope.
	/// </summary>
	public void ShiftScreenSectionsDownOne () {
		
		// lower rows all need to be in sync
		for (int indexScreenSections1Count1 = 0; indexScreenSections1Count1 < screenSections.GetLength(0); indexScreenSections1Count1++) {
			
			// we'll be bumping down from heightToJumpTo up by one, so get rid of bottome one (that would be just off screen to cover it)
			for (int indexScreenSections2Count1 = (screenSections.GetLength(1) - 1); indexScreenSections2Count1 > 0; indexScreenSections2Count1--) {
				screenSections[indexScreenSections1Count1, indexScreenSections2Count1] = screenSections[indexScreenSections1Count1, indexScreenSections2Count1 - 1];
			}
			
		}
		
		// now to set the top one with a random new rope
		switch (Random.Range(0,3)) {
		case 0:
			screenSections[0, 0] = 1;
			screenSections[1, 0] = 0;
			screenSections[2, 0] = 0;
			break;
		case 1:
			screenSections[0, 0] = 0;
			screenSections[1, 0] = 1;
			screenSections[2, 0] = 0;
			break;
		case 2:
			screenSections[0, 0] = 0;
			screenSections[1, 0] = 0;
			screenSections[2, 0] = 1;
			break;
		}
		
		// now make empty space for the last round (top 4 or so of them) so only the last rung has a ladder rope under it
		if (playerScore >= (goalScore - (heightToJumpTo + 1))) {	// I put +1 to compensate for last rung needing to reach all the way down to sprite kitty...
			
			int numberToEmpty = (heightToJumpTo + 1) - (goalScore - playerScore);
			
			for (int indexEmptySpacesForLastRound = 0; indexEmptySpacesForLastRound < numberToEmpty; indexEmptySpacesForLastRound++) {
				
				screenSections[0, indexEmptySpacesForLastRound] = 0;
				screenSections[1, indexEmptySpacesForLastRound] = 0;
				screenSections[2, indexEmptySpacesForLastRound] = 0;
				
			}
			
		}
			
	}
	
	private void PopulateInitialScreenSections() {
		
		// fill the rest of the board with combos of rope and gaps
		int indexWhileLoop = 0;
		// Fills rows 0..4; with heightToJumpTo 4 that is the first target row. Row 5 is left
		// untouched and the bottom three are cleared below.
		for (indexWhileLoop = 0; indexWhileLoop < (screenSections.GetLength(1) - 4); indexWhileLoop++) {	// if we cover each rung in this for loop, its 4 lower one will have clickable rung, and we don't want that
			switch (Random.Range(0,3)) {
			case 0:
				screenSections[0, indexWhileLoop] = 1;
				screenSections[1, indexWhileLoop] = 0;
				screenSections[2, indexWhileLoop] = 0;
				break;
			case 1:
				screenSections[0, indexWhileLoop] = 0;
				screenSections[1, indexWhileLoop] = 1;
				screenSections[2, indexWhileLoop] = 0;
				break;
			case 2:
				screenSections[0, indexWhileLoop] = 0;
				screenSections[1, indexWhileLoop] = 0;
				screenSections[2, indexWhileLoop] = 1;
				break;
			}
		}
		
		// bottom row - force a new, specific start for the game
		screenSections[0, screenSections.GetLength(1) - 1] = 0;
		screenSections[1, screenSections.GetLength(1) - 1] = 0;
		screenSections[2, screenSections.GetLength(1) - 1] = 0;
		
		// second from bottom row
		screenSections[0, screenSections.GetLength(1) - 2] = 0;
		screenSections[1, screenSections.GetLength(1) - 2] = 0;
		screenSections[2, screenSections.GetLength(1) - 2] = 0;
		
		// third from bottom
		screenSections[0, screenSections.GetLength(1) - 3] = 0;
		screenSections[1, screenSections.GetLength(1) - 3] = 0;
		screenSections[2, screenSections.GetLength(1) - 3] = 0;
		
	}
	
	private void PopulateScreenSectionsWithAllEmptySpaces() {
		
		for (int indexScreenSections1Count1 = 0; indexScreenSections1Count1 < screenSections.GetLength(0); indexScreenSections1Count1++) {
			
			for (int indexScreenSections2Count1 = 0; indexScreenSections2Count1 < screenSections.GetLength(1); indexScreenSections2Count1++) {
				
				screenSections[indexScreenSections1Count1, indexScreenSections2Count1] = 0;

			}
			
		}
		
	}
	
	private void VisualizeScreenSections() {
		
		// Reads row i + 1 for the brick check, so the grid must have one more row than each
		// renderer array (9 vs 8). A cell is drawn as a brick only when it sits directly above a
		// rope cell.
		for (int indexVisualizeScreenSections0 = 0; indexVisualizeScreenSections0 < screenSectionsRenderers0.Length; indexVisualizeScreenSections0++) {
			
			// column 1
			if (screenSections[0, indexVisualizeScreenSections0] == 1) {
				screenSectionsRenderers0[indexVisualizeScreenSections0].enabled = true;
				screenSectionsRenderers0[indexVisualizeScreenSections0].sprite = rope;
			}
			// are we above a rope?
			else if (screenSections[0, indexVisualizeScreenSections0 + 1] == 1) {
				screenSectionsRenderers0[indexVisualizeScreenSections0].enabled = true;
				screenSectionsRenderers0[indexVisualizeScreenSections0].sprite = brick;
			}
			// nada
			else {
				screenSectionsRenderers0[indexVisualizeScreenSections0].enabled = false;
			}
			
		}
		
		for (int indexVisualizeScreenSections1 = 0; indexVisualizeScreenSections1 < screenSectionsRenderers1.Length; indexVisualizeScreenSections1++) {
			
			// column 2
			if (screenSections[1, indexVisualizeScreenSections1] == 1) {
				screenSectionsRenderers1[indexVisualizeScreenSections1].enabled = true;
				screenSectionsRenderers1[indexVisualizeScreenSections1].sprite = rope;
			}
			// are we above a rope?
			else if (screenSections[1, indexVisualizeScreenSections1 + 1] == 1) {
				screenSectionsRenderers1[indexVisualizeScreenSections1].enabled = true;
				screenSectionsRenderers1[indexVisualizeScreenSections1].sprite = brick;
			}
			// nada
			else {
				screenSectionsRenderers1[indexVisualizeScreenSections1].enabled = false;
			}
			
		}
		
		for (int indexVisualizeScreenSections2 = 0; indexVisualizeScreenSections2 < screenSectionsRenderers2.Length; indexVisualizeScreenSections2++) {
			
			// column 3
			if (screenSections[2, indexVisualizeScreenSections2] == 1) {
				screenSectionsRenderers2[indexVisualizeScreenSections2].enabled = true;
				screenSectionsRenderers2[indexVisualizeScreenSections2].sprite = rope;
			}
			// are we above a rope?
			else if (screenSections[2, indexVisualizeScreenSections2 + 1] == 1) {
				screenSectionsRenderers2[indexVisualizeScreenSections2].enabled = true;
				screenSectionsRenderers2[indexVisualizeScreenSections2].sprite = brick;
			}
			// nada
			else {
				screenSectionsRenderers2[indexVisualizeScreenSections2].enabled = false;
			}
			
		}
		
	}	// end visualize screen sections
	
	private void UpdateTimedSpriteArray (Sprite[] spriteArray, ref int index, ref float timeToUpdate, float delayBetweenUpdates, SpriteRenderer spriteRenderer) {
		
		if (Time.time >= timeToUpdate) {
			
			timeToUpdate = Time.time + delayBetweenUpdates;
			
			// Wraps to 0 after the last sprite; the first update shows index 1 because the index
			// starts at 0.
			if (index == (spriteArray.Length - 1)) {
				index = 0;
			} else {
				index++;
			}
			
			spriteRenderer.sprite = spriteArray[index];
			
		}
		
	}	// end update timed sprite array
	
	private void UpdateDriftingClouds () {

		// don't update with lost game so distraction doesnt happen
		if (currentState == stateViewingEndGameResults) {
			return;
		}

		for (int indexCloudMovement = 0; indexCloudMovement < cloudTransforms.Length; indexCloudMovement++) {

			cloudTransforms[indexCloudMovement].position = new Vector3(cloudTransforms[indexCloudMovement].position.x + (cloudSpeeds[indexCloudMovement] * Time.deltaTime), cloudTransforms[indexCloudMovement].position.y);
			
			if (cloudTransforms[indexCloudMovement].position.x >= cloudMaxX) {
				
				// the height stays in the clouds' own band, which falls with the sky during a game
				cloudTransforms[indexCloudMovement].localPosition = new Vector3(cloudStartX, Mathf.Clamp(cloudTransforms[indexCloudMovement].localPosition.y + Random.Range (-0.5f, 0.5f), cloudMinY, cloudMaxY));
				cloudSpeeds[indexCloudMovement] = Random.Range(cloudMinSpeed, cloudMaxSpeed);

			}
			
		}
		
	}
	
	/// <summary>
	/// Draws 0..999 with the digits centred on the parent: one digit in the middle slot, two at
	/// +/-spacer, three at -2, 0, +2 spacers. Numbers over 999 or below 0 are outside its range.
	/// </summary>
	private void ConvertNumberToThreeDigitCenteredSpriteSet(ref SpriteRenderer spriteRenderer1, ref SpriteRenderer spriteRenderer2, ref SpriteRenderer spriteRenderer3, int n, Sprite[] numbers, float spacer) {
		
		// n < 10
		if (n < 10) {
			spriteRenderer2.transform.localPosition = new Vector3(0.0f, spriteRenderer2.transform.localPosition.y);
			spriteRenderer1.sprite = null;
			spriteRenderer2.sprite = numbers[n];
			spriteRenderer3.sprite = null;
		}
		// n >= 10 but < 100
		else if (n < 100) {
			spriteRenderer1.transform.localPosition = new Vector3(-spacer, spriteRenderer1.transform.localPosition.y);
			spriteRenderer2.transform.localPosition = new Vector3(+spacer, spriteRenderer2.transform.localPosition.y);
			spriteRenderer1.sprite = numbers[Mathf.FloorToInt((int) (n / 10.0f))];
			spriteRenderer2.sprite = numbers[n % 10];
			spriteRenderer3.sprite = null;
		}
		// its a beast
		else {
			
			spriteRenderer1.transform.localPosition = new Vector3(-spacer * 2, spriteRenderer1.transform.localPosition.y);
			spriteRenderer2.transform.localPosition = new Vector3(0.0f, spriteRenderer2.transform.localPosition.y);
			spriteRenderer3.transform.localPosition = new Vector3(+spacer * 2, spriteRenderer3.transform.localPosition.y);
			spriteRenderer1.sprite = numbers[Mathf.FloorToInt((int) (n / 100.0f))];
			
			// Middle and last digits come from the decimal string, which for 100..999 always has
			// exactly three characters.
			char leftToParse = n.ToString()[1];
			spriteRenderer2.sprite = numbers[int.Parse(leftToParse.ToString())];
			
			char rightToParse = n.ToString()[2];
			spriteRenderer3.sprite = numbers[int.Parse(rightToParse.ToString())];
			
		}
		
	}	// end convert number to three digit
	
/// <summary>
/// Same digit split as the centred version but left-aligned and without moving the renderers.
/// </summary>
private void ConvertNumberToThreeDigitSpriteSet(ref SpriteRenderer spriteRenderer1, ref SpriteRenderer spriteRenderer2, ref SpriteRenderer spriteRenderer3, int n, Sprite[] numbers) {
		
		// n < 10
		if (n < 10) {
			spriteRenderer1.sprite = numbers[n];
			spriteRenderer2.sprite = null;
			spriteRenderer3.sprite = null;
		}
		// n >= 10 but < 100
		else if (n < 100) {
			spriteRenderer1.sprite = numbers[Mathf.FloorToInt((int) (n / 10.0f))];
			spriteRenderer2.sprite = numbers[n % 10];
			spriteRenderer3.sprite = null;
		}
		// its a beast
		else {
			spriteRenderer1.sprite = numbers[Mathf.FloorToInt((int) (n / 100.0f))];
			
			char leftToParse = n.ToString()[1];
			spriteRenderer2.sprite = numbers[int.Parse(leftToParse.ToString())];
			
			char rightToParse = n.ToString()[2];
			spriteRenderer3.sprite = numbers[int.Parse(rightToParse.ToString())];
			
		}
		
	}	// end convert number to three digit
	
	private void PlayButtonClickSound() {
		if (soundEffectsOn) {
			audioSourceSoundEffects.PlayOneShot (buttonClick, 0.7f);
		}
	}
	
	private void OnGUI () {
		
		// initialize hud elements
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		
		float tempWidthAndHeight = 0.0f;
		
		switch (currentState) {
		
		case stateMainMenu:	// main menu

			// Button size is a fixed fraction of screen width (1/6.25 = 16%), so buttons stay
			// square on any aspect ratio.
			tempWidthAndHeight = (Screen.width / 6.25f);
			
			if (GUI.Button(new Rect(screenWidth / 2 - tempWidthAndHeight / 2, screenHeight * 0.7f, tempWidthAndHeight, tempWidthAndHeight), texturePlay, buttonStyle)) {
			
				currentState = statePrepWaitingToStart;
				
				PlayButtonClickSound();
			}

			// bottom buttons
			if (GUI.Button (new Rect (screenWidth * 0.2f - tempWidthAndHeight / 2, screenHeight * 0.7125f, tempWidthAndHeight * 0.75f, tempWidthAndHeight * 0.75f), textureInfo, buttonStyle)) {
				currentState = stateShowingInfo;
				
				PlayButtonClickSound();
			}
			
			if (musicOn) {
				if (GUI.Button (new Rect (screenWidth * 0.8f - tempWidthAndHeight / 2, screenHeight * 0.7125f, tempWidthAndHeight * 0.75f, tempWidthAndHeight * 0.75f), textureMusic, buttonStyle)) {
					musicOn = false;
					// Pause keeps the music position, so turning it back on resumes where it
					// stopped.
					audioSourceBackgroundMusic.Pause();
					PlayerPrefs.SetInt(prefsMusicOn, 0);
					PlayButtonClickSound();
				}
			} else {
				if (GUI.Button (new Rect (screenWidth * 0.8f - tempWidthAndHeight / 2, screenHeight * 0.7125f, tempWidthAndHeight * 0.75f, tempWidthAndHeight * 0.75f), textureMusicOff, buttonStyle)) {
					musicOn = true;
					audioSourceBackgroundMusic.Play();
					PlayerPrefs.SetInt(prefsMusicOn, 1);
					PlayButtonClickSound();
				}
			}
			
			if (soundEffectsOn) {
				if (GUI.Button (new Rect (screenWidth * 0.8f - tempWidthAndHeight / 2, screenHeight * 0.8125f, tempWidthAndHeight * 0.75f, tempWidthAndHeight * 0.75f), textureFX, buttonStyle)) {
					soundEffectsOn = false;
					// No click sound here because effects have just been turned off.
					PlayerPrefs.SetInt(prefsSoundEffectsOn, 0);
				}
			} else {
				if (GUI.Button (new Rect (screenWidth * 0.8f - tempWidthAndHeight / 2, screenHeight * 0.8125f, tempWidthAndHeight * 0.75f, tempWidthAndHeight * 0.75f), textureFXOff, buttonStyle)) {
					soundEffectsOn = true;
					PlayerPrefs.SetInt(prefsSoundEffectsOn, 1);
					PlayButtonClickSound();
				}
			}
			
			break;
			
			case stateShowingFinale:
			
			// The restart button appears only after the finale slide has finished.
			if (allObjectsInPlaceForFinale) {
				
				// start game over screen
				tempWidthAndHeight = (Screen.width / 6.25f);
				
				if (GUI.Button(new Rect(screenWidth / 2 - tempWidthAndHeight / 2, (screenHeight * 0.46f) - tempWidthAndHeight / 2, tempWidthAndHeight, tempWidthAndHeight), textureRestart, buttonStyle)) {
					
					currentState = statePrepMainMenu;
					
					PlayButtonClickSound();
					
					}
			
			}
			
			break;
			
		case stateViewingEndGameResults:	// restart game
			
			tempWidthAndHeight = (Screen.width / 6.25f);
			
			if (GUI.Button(new Rect(screenWidth / 2 - tempWidthAndHeight / 2, screenHeight * 0.5f - tempWidthAndHeight / 2, tempWidthAndHeight, tempWidthAndHeight), textureRestart, buttonStyle)) {
				
				currentState = statePrepMainMenu;
				
				PlayButtonClickSound();
				
			}
			
			break;
			
		case stateEndTrialForNook:	// restart game and display end trial status
			
			tempWidthAndHeight = (Screen.width / 6.25f);
			
			if (GUI.Button(new Rect(screenWidth / 2 - tempWidthAndHeight / 2, screenHeight * 0.5f - tempWidthAndHeight / 2, tempWidthAndHeight, tempWidthAndHeight), textureRestart, buttonStyle)) {
				
				currentState = statePrepMainMenu;
				
				PlayButtonClickSound();
				
			}
			
			GUI.Box(new Rect(0.0f, (Screen.height / 100.0f) * 75.0f, Screen.width, Screen.height / 4.0f), "To play beyond a score of " + nookScoreLimit + ", \nplease buy the full version.", smallText);
			
			break;
			
		}
		
	}	// end gui
	
}
