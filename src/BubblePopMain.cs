/*
 * Runs a bubble-popping scene. It fits the camera and background to the screen, spawns drifting
 * bubbles from a reused pool, turns touches into pops and finger-held inflating bubbles, and
 * schedules gusts of wind that push bubbles while a looping sound fades in and out. Each frame
 * Update checks the wind first. In the expired-trial state it then only advances bubbles;
 * otherwise it spawns bubbles, handles touches and then advances every non-inactive bubble. Every
 * bubble comes from GetFromCache_Bubble, which reuses inactive instances before instantiating the
 * prefab. Bubbles created during a gust get the same wind timeline as the others.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
    /// <summary>
    /// The type argument is accepted and discarded; the attribute stores nothing.
    /// </summary>
    public MonoPInvokeCallbackAttribute(Type type)
    {
    }
}

public class BubblePopMain : MonoBehaviour
{

    /// <summary>
    /// Assigned in the Unity editor; StartGoogleAds calls it at start and again after every screen
    /// width change.
    /// </summary>
    public GoogleMobileAdsScript googleMobileAdsScript;
    public Camera camera;
    public Transform backgroundImageTransform;
    public GameObject bubblePrefab;
    /// <summary>
    /// Its font size is rewritten by AdjustSmallTextForCurrentScreen whenever the layout is
    /// recomputed.
    /// </summary>
    public GUIStyle smallText;
    /// <summary>
    /// Played, panned, pitched and faded only by CheckIfItsTimeForWind.
    /// </summary>
    public AudioSource audioSourceWind;

    /// <summary>
    /// Used twice: as the delay before ads start and as how long a finger must stay still before a
    /// new bubble begins inflating.
    /// </summary>
    const float delayBeforeInflatingNewBubble = 0.25f;
    const int maxNumberOfFingers = 11;
    const float minDelayBetweenRandomBubbles = 0.3f;
    const float maxDelayBetweenRandomBubbles = 1.2f;
    const int minNumberOfBubblesToCreateAtTheStart = 10;
    const int maxNumberOfBubblesToCreateAtTheStart = 15;
    /// <summary>
    /// The random "scale" is also multiplied by bubbleSpriteRadius to get the bubble's size in
    /// world units, e.g. 0.35 gives 179.2.
    /// </summary>
    const float minRandomBubbleCreateScale = 0.02f;
    const float maxRandomBubbleCreateScale = 0.35f;
    /// <summary>
    /// CreateARandomBubble divides this base speed by (scale + 0.2), so small bubbles move faster:
    /// 60 at scale 0.02 gives about 272.7, and 25 at scale 0.35 gives about 45.5.
    /// </summary>
    const float minRandomBubbleCreateSpeed = 25.0f;
    const float maxRandomBubbleCreateSpeed = 60.0f;
    const float cameraProjectionSize = 512.0f;
    const float cameraProjectionSizeFullHeight = 1024.0f;
    const float backgroundImageWidth = 512.0f;
    /// <summary>
    /// World-space height handed to each new bubble in place of the perceived camera height.
    /// </summary>
    const float bubbleFullHeight = 1024.0f;
    const int mouseFingerId = 0;
    /// <summary>
    /// Sentinel for "no bubble index", "no side chosen" and "hold timer already used".
    /// </summary>
    const int notValid = -1;
    /// <summary>
    /// Sort order advances in steps of 2 from 0, so it runs 2, 4, … 254 and then wraps to 0.
    /// </summary>
    const int maxSpriteOrderInLayer = 254;
    const float bubbleSpriteRadius = 512.0f;
    /// <summary>
    /// currentState starts at stateNormal, and only stateNookTrialExpired changes what Update and
    /// OnGUI do.
    /// </summary>
    const int stateNormal = 1;
    const int stateNookTrialExpired = 2;

    const int windDirectionLeft = 0;
    const int windDirectionRight = 1;
    const float minTimeBetweenWinds = 15.0f;
    const float maxTimeBetweenWinds = 50.0f;
    const float minDurationOfWinds = 5.0f;
    const float maxDurationOfWinds = 10.0f;
    /// <summary>
    /// The chosen speed also sets the spawn rate during wind, the sound volume and the sound pitch.
    /// </summary>
    const float minWindSpeed = 50.0f;
    const float maxWindSpeed = 450.0f;

    // Nook trial stuff
    const bool nookVersion = false;
    const bool nookTrial = false;
    /// <summary>
    /// Shown in the expired-trial message drawn by OnGUI.
    /// </summary>
    const int nookScoreLimit = 50;

    /// <summary>
    /// World-space size of the visible area, computed in ResizeAndPositionBackgroundForScreen; the
    /// halves mark the screen edges, since the view is centred on the origin.
    /// </summary>
    float perceivedCameraWidth;
    float perceivedCameraHalfWidth;
    float perceivedCameraHeight;
    float perceivedCameraHalfHeight;

    /// <summary>
    /// Bubble pool that only grows; the index is where the next free-slot search begins.
    /// </summary>
    List<BubbleScript> cache_Bubbles = new List<BubbleScript>();
    int currentCacheIndex_Bubbles = 0;

    int currentSpriteOrderInLayer = 0;
    float oldScreenWidth;
    /// <summary>
    /// Per finger, when it went down or last moved noticeably, or -1 once that hold has started a
    /// bubble. Indexed directly by fingerId.
    /// </summary>
    float[] timeStartedHoldingDownFingerIds = new float[11];

    float screenWorldUnitsShortSide;
    float screenWorldUnitsLongSide;

    float timeOfNextRandomBubble = 0.0f;
    /// <summary>
    /// During a gust this timer replaces timeOfNextRandomBubble, so the two spawn rates stay
    /// separate.
    /// </summary>
    float timeOfNextRandomBubbleDuringWind = 0.0f;
    int numberOfBubblesPopped = 0;

    bool isWindActive = false;
    float timeOfNextWind = 0.0f;
    float windDuration = 0.0f;
    int windDirection = -1;
    Vector3 windVelocity = Vector3.zero;
    float windSpeed = 0.0f;
    float timeWindStarts = 0.0f;
    /// <summary>
    /// The four timestamps of the current gust: start, end of ramp-up, start of ramp-down and stop.
    /// They are passed unchanged to every bubble's AddWind.
    /// </summary>
    float timeWindFinishesRampUp = 0.0f;
    float timeWindStartsRampDown = 0.0f;
    float timeWindStops = 0.0f;
    /// <summary>
    /// Length of each volume ramp, set to 45% of the gust's duration.
    /// </summary>
    float windRampDuration = 0.0f;
    float windVolumeTarget = 0.0f;
    /// <summary>
    /// Marks which fingers currently own an inflating bubble, so a long hold starts only one.
    /// </summary>
    bool[] inflatingFingerIds = new bool[11];
    int currentState = stateNormal;

    // Use this for initialization
    void Start()
    {
        // Invoke with a method name delays the first ad request by 0.25 s.
        Invoke("StartGoogleAds", delayBeforeInflatingNewBubble);
        oldScreenWidth = Screen.width;
        ResizeAndPositionBackgroundForScreen();
        AdjustSmallTextForCurrentScreen();
        // The first gust comes 15 to 50 s after start.
        timeOfNextWind = Time.time + UnityEngine.Random.Range(minTimeBetweenWinds, maxTimeBetweenWinds);

        // Integer Random.Range excludes the maximum, so 10 to 14 bubbles are created.
        int numberOfBubblesToCreateAtTheStart = UnityEngine.Random.Range(minNumberOfBubblesToCreateAtTheStart, maxNumberOfBubblesToCreateAtTheStart);
        for (int i = 0; i < numberOfBubblesToCreateAtTheStart; i++)
        {
            CreateARandomBubbleAnywhereOnTheScreen();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.Quit();
        }

        // Only the width is compared, e.g. on rotation. Layout, font size and ads are all
        // refreshed together.
        if (Screen.width != oldScreenWidth)
        {
            ResizeAndPositionBackgroundForScreen();
            AdjustSmallTextForCurrentScreen();
            StartGoogleAds();
        }

        // Runs even in the expired-trial state, so gust timing and wind audio keep going there.
        CheckIfItsTimeForWind();

        if (currentState == stateNookTrialExpired)
        {
            // Bubbles already on screen keep moving, but nothing spawns and touches are ignored.
            UpdateAllOfTheBubbles();
        }
        else
        {
            if (isWindActive)
            {
                if (Time.time > timeOfNextRandomBubbleDuringWind)
                {
                    // A left-blowing wind has negative x velocity, so bubbles spawn on the right
                    // edge (side 1), upwind; a right wind uses the left edge (side 3).
                    if (windDirection == windDirectionLeft)
                    {
                        CreateARandomBubbleOnTheScreenEdge(1);
                    }
                    else
                    {
                        CreateARandomBubbleOnTheScreenEdge(3);
                    }

                    // windFactor scales the usual delay range by speed: speed 200 gives
                    // (200-50)/150 = 1, so delays stay 0.3–1.2 s; speed 450 gives about 2.67, so
                    // delays become about 0.11–0.45 s; speed 125 gives 0.5, so 0.6–2.4 s.
                    float windFactor = (windSpeed - minWindSpeed) / (maxWindSpeed / 3.0f);
                    float randomBubbleDelay = UnityEngine.Random.Range(minDelayBetweenRandomBubbles / windFactor, maxDelayBetweenRandomBubbles / windFactor);
                    timeOfNextRandomBubbleDuringWind = Time.time + randomBubbleDelay;
                }
            }
            else
            {
                if (Time.time > timeOfNextRandomBubble)
                {
                    // No side is passed, so the edge is chosen at random.
                    CreateARandomBubbleOnTheScreenEdge();
                    float randomBubbleDelay = UnityEngine.Random.Range(minDelayBetweenRandomBubbles, maxDelayBetweenRandomBubbles);
                    timeOfNextRandomBubble = Time.time + randomBubbleDelay;
                }
            }

            if (Input.touchCount > 0)
            {
                foreach (Touch theTouch in Input.touches)
                {
                    if (theTouch.phase == TouchPhase.Began)
                    {
                        // A new touch pops whatever lies under it and starts the hold timer for
                        // this finger.
                        PopAnyBubbleAtPosition(GetWorldPoint(theTouch));
                        timeStartedHoldingDownFingerIds[theTouch.fingerId] = Time.time;
                    }
                    else if (theTouch.phase == TouchPhase.Ended || theTouch.phase == TouchPhase.Canceled)
                    {
                        // On lift, the finger's inflating bubble is released to float. If a gust
                        // is still running it is given the wind so it drifts like the rest.
                        int bubbleIndex = GetInflatingBubbleByFingerId(theTouch.fingerId);

                        if (bubbleIndex != notValid)
                        {
                            cache_Bubbles[bubbleIndex].StartFloating();

                            if (Time.time < timeWindStops)
                            {
                                cache_Bubbles[bubbleIndex].AddWind(windVelocity, timeWindStarts, timeWindFinishesRampUp, timeWindStartsRampDown, timeWindStops);
                            }
                        }

                        // Cleared even when no bubble was found, e.g. after a tap too short to
                        // inflate.
                        SetInflatingFingerId(theTouch.fingerId, false);
                    }
                    else if (theTouch.phase == TouchPhase.Stationary)
                    {
                        if (GetInflatingFingerId(theTouch.fingerId) == false)
                        {
                            // A bubble starts only once per hold: after 0.25 s of stillness the
                            // timer is set to -1 and stays so until a Began or a noticeable move
                            // resets it.
                            if (timeStartedHoldingDownFingerIds[theTouch.fingerId] != notValid && Time.time - timeStartedHoldingDownFingerIds[theTouch.fingerId] >= delayBeforeInflatingNewBubble)
                            {
                                timeStartedHoldingDownFingerIds[theTouch.fingerId] = notValid;

                                BubbleScript bubbleScript = GetFromCache_Bubble();
                                // GetFromCache_Bubble has just advanced currentSpriteOrderInLayer,
                                // so the new bubble gets the fresh order value.
                                bubbleScript.StartForming(GetWorldPoint(theTouch), currentSpriteOrderInLayer, theTouch.fingerId);
                                SetInflatingFingerId(theTouch.fingerId, true);
                            }
                        }
                    }
                    else if (theTouch.phase == TouchPhase.Moved)
                    {
                        // Movement over half a pixel restarts the hold timer, so a sliding finger
                        // does not inflate but slight jitter does not interrupt it.
                        if (theTouch.deltaPosition.magnitude > 0.5f)
                        {
                            timeStartedHoldingDownFingerIds[theTouch.fingerId] = Time.time;
                        }

                        int bubbleIndex = GetInflatingBubbleByFingerId(theTouch.fingerId);

                        if (bubbleIndex != notValid)
                        {
                            // The finger's inflating bubble follows it, and the moving finger also
                            // pops bubbles along its path.
                            cache_Bubbles[bubbleIndex].SetPosition(GetWorldPoint(theTouch));
                        }

                        PopAnyBubbleAtPosition(GetWorldPoint(theTouch));
                    }
                }
            }

            UpdateAllOfTheBubbles();
        }
    }

    void StartGoogleAds()
    {
        googleMobileAdsScript.StartShowingAds();
    }

    void SetInflatingFingerId(int index, bool value)
    {
        // Only the upper bound is checked; finger ids of 11 or more are ignored here and read back
        // as false.
        if (index < inflatingFingerIds.Length)
        {
            inflatingFingerIds[index] = value;
        }
    }

    bool GetInflatingFingerId(int index)
    {
        if (index < inflatingFingerIds.Length)
        {
            return inflatingFingerIds[index];
        }
        else
        {
            return false;
        }
    }

    void UpdateAllOfTheBubbles()
    {
        foreach (BubbleScript thisBubble in cache_Bubbles)
        {
            // Inactive pooled bubbles are skipped, so they cost nothing per frame beyond the state
            // check.
            if (thisBubble.GetCurrentState() != BubbleScript.BUBBLE_STATE_INACTIVE)
            {
                thisBubble.UpdateThisBubble();
            }
        }
    }

    Vector3 GetWorldPoint()
    {
        // Uses Camera.main, not the camera field. z is zeroed so the point lies in the bubbles'
        // plane.
        Vector3 touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        touchPoint.z = 0.0f;
        return touchPoint;
    }

    Vector3 GetWorldPoint(Touch touch)
    {
        Vector3 touchPoint = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y));
        touchPoint.z = 0.0f;
        return touchPoint;
    }

    /// <summary>
    /// Fits the scene to the screen: the background is scaled as if 1024 units tall, and the
    /// perceived size is fixed at 1024 wide in landscape or 1024 tall in portrait.
    /// </summary>
    void ResizeAndPositionBackgroundForScreen()
    {
        oldScreenWidth = Screen.width;
        float scale = Screen.height / 1024.0f;
        float bkgWidth = 512.0f * scale;
        float the_scale = (Screen.width / bkgWidth);

        if (Screen.width > Screen.height)
        {
            // Landscape 1920x1080: whRatio ≈ 1.778, orthographicSize 288, so the view is 576 tall
            // and 1024 wide; the background scale is about 3.556/1.778 = 2.0, and it sits at y =
            // -576.
            perceivedCameraWidth = 1024.0f; // 1024
            float whRatio = (((float)Screen.width) / ((float)Screen.height));

            camera.orthographicSize = (512.0f / whRatio);
            backgroundImageTransform.transform.localScale = new Vector2((the_scale / whRatio), (the_scale / whRatio));
            backgroundImageTransform.transform.position = new Vector3(0.0f, -(1024.0f / whRatio), 0.0f);
            perceivedCameraHeight = (perceivedCameraWidth / whRatio);
        }
        else
        {
            // Portrait 1080x1920: scale 1.875, bkgWidth 960, the_scale 1.125, so the view is 576
            // wide and 1024 tall.
            perceivedCameraWidth = 512.0f * the_scale;
            camera.orthographicSize = 512.0f;
            backgroundImageTransform.transform.localScale = new Vector2(the_scale, the_scale);
            backgroundImageTransform.transform.position = new Vector3(0.0f, -512.0f, 0.0f);
            perceivedCameraHeight = 1024.0f;
        }

        backgroundImageTransform.gameObject.SetActive(true);
        perceivedCameraHalfWidth = perceivedCameraWidth / 2.0f;
        perceivedCameraHalfHeight = perceivedCameraHeight / 2.0f;
    }

    void PopAnyBubbleAtPosition(Vector3 position)
    {
        // Every pooled bubble, inactive ones included, gets the tap and decides for itself whether
        // it is hit.
        foreach (BubbleScript thisBubble in cache_Bubbles)
        {
            thisBubble.TapAtThisPosition(position);
        }
    }

    /// <summary>
    /// Searches for an inactive bubble from the last hit to the end, then from 0 up to it, so reuse
    /// rotates through the pool. If none is free, a new prefab instance is added. The sort order
    /// advances on every call, reused or new.
    /// </summary>
    BubbleScript GetFromCache_Bubble()
    {
        int cacheIndex = 0;

        UpdateCurrentSpriteOrderInLayer();

        cacheIndex = currentCacheIndex_Bubbles;
        for (; cacheIndex < cache_Bubbles.Count; cacheIndex++)
        {
            BubbleScript thisBubble = cache_Bubbles[cacheIndex];

            if (thisBubble.GetCurrentState() == BubbleScript.BUBBLE_STATE_INACTIVE)
            {
                currentCacheIndex_Bubbles = cacheIndex;
                return thisBubble;
            }
        }

        cacheIndex = 0;

        for (; cacheIndex < currentCacheIndex_Bubbles; cacheIndex++)
        {
            BubbleScript thisBubble = cache_Bubbles[cacheIndex];

            if (thisBubble.GetCurrentState() == BubbleScript.BUBBLE_STATE_INACTIVE)
            {
                currentCacheIndex_Bubbles = cacheIndex;
                return thisBubble;
            }
        }

        GameObject gameObject = (GameObject)GameObject.Instantiate(bubblePrefab, Vector3.zero, Quaternion.identity);
        BubbleScript newBubbleScript = gameObject.GetComponent<BubbleScript>();
        // The bubble gets the perceived width but the fixed 1024 height, whatever the orientation.
        newBubbleScript.SetPerceivedCameraWidthAndHeight(perceivedCameraWidth, cameraProjectionSizeFullHeight);
        cache_Bubbles.Add(newBubbleScript);
        // Set one past the new last element, so the next search's first loop ends at once and the
        // wrap-around loop scans from 0.
        currentCacheIndex_Bubbles = cache_Bubbles.Count;

        return newBubbleScript;
    }

    void KillAllBubbles()
    {
        // Applied to every pooled bubble, whatever its state.
        foreach (BubbleScript thisBubble in cache_Bubbles)
        {
            thisBubble.KillThisBubble();
        }
    }

    /// <summary>
    /// Counts bubbles whose GameObject is active in the hierarchy, not by their BubbleScript state;
    /// an empty pool gives 0 either way.
    /// </summary>
    int GetNumBubblesVisible()
    {
        int numActive = 0;

        if (cache_Bubbles.Count == 0)
        {
            numActive = 0;
        }
        else
        {
            foreach (BubbleScript thisBubble in cache_Bubbles)
            {
                if (thisBubble.GetMyGameObject().activeInHierarchy == true)
                {
                    numActive++;
                }
            }
        }

        return numActive;
    }

    int GetInflatingBubbleIndexAtPosition(Vector3 targetPosition)
    {
        int index = 0;
        for (index = 0; index < cache_Bubbles.Count; index++)
        {
            BubbleScript thisBubble = cache_Bubbles[index];

            // Vector3 == in Unity is approximate (within about 1e-5), so a position only has to
            // match almost exactly. The first match wins.
            if (thisBubble.GetCurrentState() == BubbleScript.BUBBLE_STATE_INFLATING && thisBubble.GetPosition() == targetPosition)
            {
                return index;
            }
        }

        return notValid;
    }

    int GetInflatingBubbleByFingerId(int fingerId)
    {
        int index = 0;
        for (index = 0; index < cache_Bubbles.Count; index++)
        {
            BubbleScript thisBubble = cache_Bubbles[index];

            // Returns the first inflating bubble owned by this finger, or -1 if there is none.
            if (thisBubble.GetCurrentState() == BubbleScript.BUBBLE_STATE_INFLATING && thisBubble.GetFingerIdUsed() == fingerId)
            {
                return index;
            }
        }

        return notValid;
    }

    void UpdateCurrentSpriteOrderInLayer()
    {
        currentSpriteOrderInLayer += 2;

        if (currentSpriteOrderInLayer > maxSpriteOrderInLayer)
        {
            currentSpriteOrderInLayer = 0;
        }
    }

    /// <summary>
    /// Start and target are drawn over twice the visible area (visible is ±half), so a bubble may
    /// start or head off screen. In portrait x spans ±576 while the view spans ±288.
    /// </summary>
    void CreateARandomBubbleAnywhereOnTheScreen()
    {
        float radius = UnityEngine.Random.Range(minRandomBubbleCreateScale, maxRandomBubbleCreateScale);
        float x1 = UnityEngine.Random.Range(-perceivedCameraWidth, perceivedCameraWidth);
        float y1 = UnityEngine.Random.Range(-perceivedCameraHeight, perceivedCameraHeight);
        Vector3 startingPoint = new Vector3(x1, y1);

        float x2 = UnityEngine.Random.Range(-perceivedCameraWidth, perceivedCameraWidth);
        float y2 = UnityEngine.Random.Range(-perceivedCameraHeight, perceivedCameraHeight);
        Vector3 targetPoint = new Vector3(x2, y2);

        CreateARandomBubble(startingPoint, targetPoint, radius);
    }

    /// <summary>
    /// Sides are 0 top, 1 right, 2 bottom, 3 left; integer Range(0, 4) picks 0–3. The start sits
    /// beyond the edge by the bubble's world size, e.g. scale 0.2 gives 102.4, so a top spawn in
    /// portrait is at y = 614.4. Any other side value leaves the start at the origin.
    /// </summary>
    void CreateARandomBubbleOnTheScreenEdge(int passedSide = notValid)
    {
        float radius = UnityEngine.Random.Range(minRandomBubbleCreateScale, maxRandomBubbleCreateScale);
        float size = (bubbleSpriteRadius * radius);

        float targetPointX = 0.0f;
        float targetPointY = 0.0f;

        int side = passedSide;
        if (side == notValid)
        {
            side = UnityEngine.Random.Range(0, 4);
        }

        switch (side)
        {
            case 0:
                {
                    targetPointY = perceivedCameraHalfHeight + size;
                    targetPointX = UnityEngine.Random.Range(-perceivedCameraHalfWidth, perceivedCameraHalfWidth);
                    break;
                }
            case 1:
                {
                    targetPointX = perceivedCameraHalfWidth + size;
                    targetPointY = UnityEngine.Random.Range(-perceivedCameraHalfHeight, perceivedCameraHalfHeight);
                    break;
                }
            case 2:
                {
                    targetPointY = -perceivedCameraHalfHeight - size;
                    targetPointX = UnityEngine.Random.Range(-perceivedCameraHalfWidth, perceivedCameraHalfWidth);
                    break;
                }
            case 3:
                {
                    targetPointX = -perceivedCameraHalfWidth - size;
                    targetPointY = UnityEngine.Random.Range(-perceivedCameraHalfHeight, perceivedCameraHalfHeight);
                    break;
                }
        }

        Vector3 startingPoint = new Vector3(targetPointX, targetPointY);

        // The target lies inside the visible area, so edge bubbles always head inward.
        float x2 = UnityEngine.Random.Range(-perceivedCameraWidth * 0.5f, perceivedCameraWidth * 0.5f);
        float y2 = UnityEngine.Random.Range(-perceivedCameraHeight * 0.5f, perceivedCameraHeight * 0.5f);
        Vector3 targetPoint = new Vector3(x2, y2);

        CreateARandomBubble(startingPoint, targetPoint, radius);
    }

    void CreateARandomBubble(Vector3 startingPoint, Vector3 targetPoint, float scale)
    {
        float speed = UnityEngine.Random.Range(minRandomBubbleCreateSpeed, maxRandomBubbleCreateSpeed);
        speed = speed / (scale + 0.2f);
        Vector3 directionVector = targetPoint - startingPoint;
        // If start and target coincide, Vector3.Normalize returns zero, so the bubble gets no
        // velocity.
        Vector3 directionVectorNormalized = Vector3.Normalize(directionVector);
        Vector3 velocity = directionVectorNormalized * speed;

        BubbleScript bubbleScript = GetFromCache_Bubble();

        bubbleScript.CreateAFullyFormedBubble(startingPoint, velocity, scale, currentSpriteOrderInLayer);

        // A bubble spawned mid-gust gets the same wind timeline, so it moves like the ones already
        // blowing.
        if (Time.time < timeWindStops)
        {
            bubbleScript.AddWind(windVelocity, timeWindStarts, timeWindFinishesRampUp, timeWindStartsRampDown, timeWindStops);
        }
    }

    /// <summary>
    /// Does one of three things: starts a gust when the time has come, stops it after
    /// timeWindStops, or otherwise ramps the sound volume.
    /// </summary>
    void CheckIfItsTimeForWind()
    {
        if (Time.time > timeOfNextWind && isWindActive == false)
        {
            isWindActive = true;
            windDuration = UnityEngine.Random.Range(minDurationOfWinds, maxDurationOfWinds);
            // Each ramp takes 45% of the gust, leaving a 10% plateau: a 10 s gust ramps up for 4.5
            // s, holds until 5.5 s, then ramps down.
            windRampDuration = windDuration * 0.45f;

            timeWindStarts = Time.time;
            timeWindFinishesRampUp = Time.time + windRampDuration;
            timeWindStartsRampDown = Time.time + windDuration - windRampDuration;
            timeWindStops = Time.time + windDuration;

            // Integer Range(0, 2) yields 0 or 1, so each direction has even odds; the sound is
            // panned 0.25 toward the opposite side from the direction value.
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                windDirection = windDirectionRight;
                windVelocity = new Vector3(UnityEngine.Random.Range(minWindSpeed, maxWindSpeed), 0.0f);
                audioSourceWind.pan = -0.25f;
            }
            else
            {
                windDirection = windDirectionLeft;
                windVelocity = new Vector3(-UnityEngine.Random.Range(minWindSpeed, maxWindSpeed), 0.0f);
                audioSourceWind.pan = 0.25f;
            }

            windSpeed = windVelocity.magnitude;
            // Volume rises with speed: 50 gives 0.1, and 200 gives 150/315 + 0.1 ≈ 0.576.
            windVolumeTarget = ((windSpeed - minWindSpeed) / (maxWindSpeed * 0.7f)) + 0.1f;
            // Pitch maps the speed range linearly onto 0.45 (at 50) to 1.0 (at 450).
            audioSourceWind.pitch = ((windSpeed - minWindSpeed) / (maxWindSpeed - minWindSpeed)) * 0.55f + 0.45f;
            audioSourceWind.Play();

            foreach (BubbleScript thisBubble in cache_Bubbles)
            {
                // Every pooled bubble gets the gust, including inactive ones.
                thisBubble.AddWind(windVelocity, timeWindStarts, timeWindFinishesRampUp, timeWindStartsRampDown, timeWindStops);
            }

            // Measured from the gust's start, and the duration is included, so 15–50 s of calm
            // follow the end of each gust.
            timeOfNextWind = Time.time + UnityEngine.Random.Range(minTimeBetweenWinds, maxTimeBetweenWinds) + windDuration;
        }
        else if (Time.time > timeWindStops && isWindActive == true)
        {
            isWindActive = false;
            audioSourceWind.Stop();
        }
        else if (isWindActive == true)
        {
            float currentTime = Time.time;

            if (currentTime >= timeWindStartsRampDown)
            {
                float inverseRampUpTime = currentTime - timeWindStartsRampDown;
                float percentThrough = inverseRampUpTime / windRampDuration;

                // percentThrough goes from 0 to 1 over the last ramp, fading volume from the
                // target to 0 at timeWindStops.
                audioSourceWind.volume = windVolumeTarget - (windVolumeTarget * percentThrough);
            }
            else if (currentTime >= timeWindFinishesRampUp)
            {
                audioSourceWind.volume = windVolumeTarget;
            }
            else
            {
                // Mirror of the ramp-down: volume climbs from 0 to the target over the first
                // windRampDuration seconds.
                float rampUpTime = currentTime - timeWindStarts;
                float percentThrough = rampUpTime / windRampDuration;
                audioSourceWind.volume = windVolumeTarget * percentThrough;
            }
        }
    }

    void AdjustSmallTextForCurrentScreen()
    {
        // Font size is a twentieth of the screen's shorter side, rounded up, e.g. 1080 gives 54.
        if (Screen.width > Screen.height)
        {
            smallText.fontSize = Mathf.CeilToInt((float)Screen.height / 20.0f);
        }
        else
        {
            smallText.fontSize = Mathf.CeilToInt((float)Screen.width / 20.0f);
        }
    }

    void OnGUI()
    {
        if (currentState == stateNookTrialExpired)
        {
            float width = (float)Screen.width;
            float height = (float)Screen.height;

            // Fills the bottom quarter of the screen, from 75% of its height down, with the
            // expired-trial message.
            GUI.Box(new Rect(0, (height / 100) * 75, width, height / 4), "To pop more than " + nookScoreLimit + " bubbles,\nplease buy the full version.", smallText);
        }
    }
}
