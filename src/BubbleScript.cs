using UnityEngine;

/// <summary>
/// The bubble prefab's script. BubblePopMain pools these and moves each one on through
/// UpdateThisBubble: a bubble inflates under a finger, floats off, and is popped or retired once it
/// is far off screen.
/// </summary>
public class BubbleScript : MonoBehaviour
{
    public const int BUBBLE_STATE_INACTIVE = 0;
    public const int BUBBLE_STATE_INFLATING = 1;
    public const int BUBBLE_STATE_FLOATING = 2;

    /// <summary>
    /// The sprite's radius in world units at scale 1, as in BubblePopMain.
    /// </summary>
    const float bubbleSpriteRadius = 512.0f;
    // A held bubble starts as small as the smallest random bubble and stops growing at the size
    // of the largest.
    const float startingInflateScale = 0.02f;
    const float maxInflateScale = 0.35f;
    const float inflateScalePerSecond = 0.15f;
    const float minFloatingSpeed = 25.0f;
    const float maxFloatingSpeed = 60.0f;

    int currentState = BUBBLE_STATE_INACTIVE;
    int fingerIdUsed = -1;
    float scale = 0.0f;
    Vector3 velocity = Vector3.zero;
    float perceivedCameraWidth;
    float perceivedCameraHeight;

    Vector3 windVelocity = Vector3.zero;
    float timeWindStarts = 0.0f;
    float timeWindFinishesRampUp = 0.0f;
    float timeWindStartsRampDown = 0.0f;
    float timeWindStops = 0.0f;

    public int GetCurrentState()
    {
        return currentState;
    }

    public GameObject GetMyGameObject()
    {
        return gameObject;
    }

    public Vector3 GetPosition()
    {
        return transform.position;
    }

    public int GetFingerIdUsed()
    {
        return fingerIdUsed;
    }

    /// <summary>
    /// The bubble is retired once its centre is farther than this from the view's centre, across
    /// or up and down.
    /// </summary>
    public void SetPerceivedCameraWidthAndHeight(float width, float height)
    {
        perceivedCameraWidth = width;
        perceivedCameraHeight = height;
    }

    public void StartForming(Vector3 position, int spriteOrderInLayer, int fingerId)
    {
        fingerIdUsed = fingerId;
        ShowBubble(BUBBLE_STATE_INFLATING, position, Vector3.zero, startingInflateScale, spriteOrderInLayer);
    }

    public void SetPosition(Vector3 position)
    {
        transform.position = position;
    }

    /// <summary>
    /// Lets a held bubble go. It drifts off slowly in a random direction; smaller bubbles move
    /// faster, as the random ones do.
    /// </summary>
    public void StartFloating()
    {
        float speed = Random.Range(minFloatingSpeed, maxFloatingSpeed) / (scale + 0.2f);
        Vector3 direction = Vector3.Normalize(new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f)));
        velocity = direction * speed;
        currentState = BUBBLE_STATE_FLOATING;
    }

    public void CreateAFullyFormedBubble(Vector3 position, Vector3 velocity, float scale, int spriteOrderInLayer)
    {
        ShowBubble(BUBBLE_STATE_FLOATING, position, velocity, scale, spriteOrderInLayer);
    }

    /// <summary>
    /// A new bubble drops any earlier gust; the callers add the current one again.
    /// </summary>
    void ShowBubble(int state, Vector3 position, Vector3 velocity, float scale, int spriteOrderInLayer)
    {
        currentState = state;
        this.velocity = velocity;
        this.scale = scale;
        windVelocity = Vector3.zero;
        transform.position = position;
        transform.localScale = new Vector3(scale, scale, 1.0f);
        GetComponent<SpriteRenderer>().sortingOrder = spriteOrderInLayer;
        gameObject.SetActive(true);
    }

    public void AddWind(Vector3 windVelocity, float timeWindStarts, float timeWindFinishesRampUp, float timeWindStartsRampDown, float timeWindStops)
    {
        this.windVelocity = windVelocity;
        this.timeWindStarts = timeWindStarts;
        this.timeWindFinishesRampUp = timeWindFinishesRampUp;
        this.timeWindStartsRampDown = timeWindStartsRampDown;
        this.timeWindStops = timeWindStops;
    }

    /// <summary>
    /// The gust's push ramps up from nothing, holds at the full wind velocity, and ramps back down
    /// to nothing when the gust stops.
    /// </summary>
    Vector3 GetWindVelocityNow()
    {
        float currentTime = Time.time;

        if (currentTime <= timeWindStarts || currentTime >= timeWindStops)
        {
            return Vector3.zero;
        }
        else if (currentTime < timeWindFinishesRampUp)
        {
            return windVelocity * ((currentTime - timeWindStarts) / (timeWindFinishesRampUp - timeWindStarts));
        }
        else if (currentTime < timeWindStartsRampDown)
        {
            return windVelocity;
        }
        else
        {
            return windVelocity * ((timeWindStops - currentTime) / (timeWindStops - timeWindStartsRampDown));
        }
    }

    public void UpdateThisBubble()
    {
        if (currentState == BUBBLE_STATE_INFLATING)
        {
            scale = Mathf.Min(scale + inflateScalePerSecond * Time.deltaTime, maxInflateScale);
            transform.localScale = new Vector3(scale, scale, 1.0f);
        }
        else if (currentState == BUBBLE_STATE_FLOATING)
        {
            Vector3 position = transform.position + (velocity + GetWindVelocityNow()) * Time.deltaTime;
            transform.position = position;

            // No bubble starts this far out, so only one that has drifted off is retired.
            if (Mathf.Abs(position.x) > perceivedCameraWidth || Mathf.Abs(position.y) > perceivedCameraHeight)
            {
                KillThisBubble();
            }
        }
    }

    /// <summary>
    /// Pops a floating bubble when the point lies within it. A bubble still inflating is not
    /// popped, so a finger dragging its own bubble does not pop it.
    /// </summary>
    public void TapAtThisPosition(Vector3 position)
    {
        if (currentState == BUBBLE_STATE_FLOATING && (position - transform.position).magnitude <= bubbleSpriteRadius * scale)
        {
            KillThisBubble();
        }
    }

    public void KillThisBubble()
    {
        currentState = BUBBLE_STATE_INACTIVE;
        gameObject.SetActive(false);
    }
}
