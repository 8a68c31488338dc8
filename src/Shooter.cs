/*
 * Drives the bow. A press outside the UI starts a draw, each LateUpdate turns the finger's drag
 * into aim angles and a power and poses the bow, arrow, limb springs and aim marker, and a release
 * fires the pooled arrow as a physics impulse. GameController.data.fpvMode picks one of two aim
 * modes: first-person raises power with hold time and steers by the drag, while third-person
 * derives a force vector from the drag. SpawnArrow must run before each draw, because the draw and
 * Shoot act on currentArrow, arrowRigidbody and the joints found in Awake. isPressed,
 * isArrowShooted and outOfscreen carry the draw state between Update and LateUpdate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class Shooter : MonoBehaviour
{
    // Links
    public static Shooter shooterr;
    public GameObject Touch_Text, TPV_CrossHair, FPV_CrossHair, ExtendedCrosshairPrefab, ArrowPrefab, Bow;
    public LineRenderer BowString;
    public Transform BowStringStart, BowStringEnd;

    [HideInInspector]
    public Transform BowStringMiddle;
    [HideInInspector]
    public GameObject currentArrow;
    [HideInInspector]
    public bool isPressed, isArrowShooted, isAimExtended;
    HingeJoint bowJoint_1, bowJoint_2;
	/// <summary>
	/// JointSpring is a struct, so each change must be assigned back to both hinges, as
	/// UpdateBowTransform and Shoot do.
	/// </summary>
	JointSpring js;
	Vector3 mouseStartPos;
	Rigidbody arrowRigidbody;

    /// <summary>
    /// Arrows is the pool SpawnArrow reuses; TrajectoryPoints holds the dots of the extended
    /// third-person aim.
    /// </summary>
    private List<GameObject> Arrows, TrajectoryPoints;
    private GameObject SpawnedObjects;
    private Vector3 ThrowForce ;
    int trajectoryPointsCount = 10;
    float power;
    bool outOfscreen;
    float normalizedPower;
    /// <summary>
    /// Range mapped onto normalizedPower: a power of 10 or less gives 0, 27.5 gives 0.5 and 45
    /// gives 1.
    /// </summary>
    float minPowerX = 10f, maxPowerX = 45f;
    Vector3 startPos;
    float angle_Z, angle_Y;
    public GameObject Selected_Bow1, Selected_Bow2, Selected_Bow3, Stop_Play_Image, HandImage;

    void Awake()
    {
        shooterr = this;
        SpawnedObjects = new GameObject("SpawnedObjects");
        isPressed = isArrowShooted = false;
        Arrows = new List<GameObject>();
        
        // Bow needs at least two HingeJoint components among its children; the first two are the
        // limbs, driven together.
        HingeJoint[] joints = Bow.GetComponentsInChildren<HingeJoint>();
        bowJoint_1 = joints[0];
        bowJoint_2 = joints[1];
        js = new JointSpring();
        js.spring = 1000f;
    }

    void Start()
    {
        FPV_CrossHair.SetActive(false);

        GameObject dotContainer = new GameObject("Dots");
        dotContainer.transform.parent = SpawnedObjects.transform;

        TrajectoryPoints = new List<GameObject>();
        for (int i = 0; i < trajectoryPointsCount; i++)
        {
            GameObject newPointGameObject = Instantiate(ExtendedCrosshairPrefab);
            newPointGameObject.transform.parent = dotContainer.transform;
            newPointGameObject.GetComponent<Renderer>().enabled = false;
            TrajectoryPoints.Insert(i, newPointGameObject);
        }
    }

    void Update()
    {
        BowString.SetPosition(0, BowStringStart.position);
        BowString.SetPosition(2, BowStringEnd.transform.position);

        // While a nocked arrow is active and unshot, the middle point follows its nock so the
        // string bends with the draw; otherwise the point sits on the start and the string reads
        // straight.
        if (BowStringMiddle != null && BowStringMiddle.gameObject.activeInHierarchy && !isArrowShooted)
        {
            BowString.SetPosition(1, BowStringMiddle.transform.position);
        }
        else
        {
            BowString.SetPosition(1, BowStringStart.position);
        }
        // The string is updated above this check, so it follows the bow even when play has
        // stopped.
        if (GameController.data != null && !GameController.data.isPlaying) {
            return;
        }
        if (GameController.data.isPlaying) {  
        if (Input.GetMouseButtonDown(0) && !isPressed)
        {
             // A press on a selected UI element or over the UI for pointer 0 starts no draw.
             if (EventSystem.current.currentSelectedGameObject != null || EventSystem.current.IsPointerOverGameObject(0)) {
               return;
             }
            
                isPressed = true;

                // Viewport coordinates run from 0 to 1 across the screen, so later drag distances
                // are fractions of the screen.
                mouseStartPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);

                SoundController.data.PlaySound(SoundController.data.bowString);

                print("Animation to Bow Zoom In");
                
                // Zoom-in depends on the saved "UseBow" value; values outside 1 to 5 keep the
                // current field of view.
                if(PlayerPrefs.GetInt("UseBow") == 1) {
                    Camera.main.fieldOfView = 70; 
                }
                 if(PlayerPrefs.GetInt("UseBow") == 2) {
                    Camera.main.fieldOfView = 60; 
                }
                 if(PlayerPrefs.GetInt("UseBow") == 3) {
                    Camera.main.fieldOfView = 65; 
                }
                 if(PlayerPrefs.GetInt("UseBow") == 4) {
                    Camera.main.fieldOfView = 60; 
                }
                 if(PlayerPrefs.GetInt("UseBow") == 5) {
                    Camera.main.fieldOfView = 50; 
                }
                Bow.GetComponent<Animator>().Play("Bow_Anim");
                
                Invoke("DeviceVibrate", 1f);


                Touch_Text.SetActive(false);
            
            }

        else if (Input.GetMouseButtonUp(0) && isPressed)
        {
            isPressed = false;
            // After an edge cancel in LateUpdate, outOfscreen stops the release from firing.
            if (!isArrowShooted && !outOfscreen)
            {
                Shoot();
            }
            ClearAim();
            print("Animation To Bow Zoom Out");
            Bow.GetComponent<Animator>().Play("Bow_Back_Clip");
            Camera.main.fieldOfView = 110;
            // Invoke counts scaled time, so at 0.8 the normal speed returns after about 1.25 real
            // seconds.
            Time.timeScale = .8f;
            Invoke("time_scale_back", 1f);
        }
         }  
         else {
            return ;
        }
  }

  void DeviceVibrate() {
  }

    void time_scale_back() {
        Time.timeScale = 1;
    }

    void LateUpdate()
    {
        if (GameController.data != null && !GameController.data.isPlaying) {
            return;
        }
        if (isPressed && !isArrowShooted)
        {
            if (GameController.data.fpvMode)
            {
                // Example: dragging a quarter screen right makes mouseDir.x -0.25, so angle_Y is
                // 15 degrees. Power then grows by 100 per second and reaches the 45 cap about 0.45
                // s after starting from zero.
                Vector2 mouseDir = mouseStartPos - Camera.main.ScreenToViewportPoint(Input.mousePosition);
                angle_Y = -mouseDir.x * 60f;
                angle_Z = -mouseDir.y * 40f;

                power += 100f * Time.deltaTime;
                power = Mathf.Clamp(power, 0.2f, maxPowerX);
            }
            else
            {
                ThrowForce = GetForceFrom(mouseStartPos, Camera.main.ScreenToViewportPoint(Input.mousePosition));
                power = ThrowForce.magnitude;
                angle_Y = 0;
                // Example: ThrowForce (-30, 10) has atan2 of about 161.6 degrees, so the bow tilts
                // about 18.4 degrees.
                angle_Z = 180 - Mathf.Atan2(ThrowForce.y, ThrowForce.x) * Mathf.Rad2Deg;
            }

            normalizedPower = (Mathf.Clamp(power, minPowerX, maxPowerX) - minPowerX) / (maxPowerX - minPowerX);
            if (currentArrow != null)
            {
                // Impulse divided by mass is the launch velocity the arrow will get, which the
                // preview projects.
                UpdateTrajectory(currentArrow.transform.position, (ThrowForce / arrowRigidbody.mass));
            }
            
            float nextPosX = Camera.main.ScreenToViewportPoint(Input.mousePosition).x;
            float nextPosY = Camera.main.ScreenToViewportPoint(Input.mousePosition).y;

            // A finger within 2% of any screen edge cancels the draw and zooms back out. Clearing
            // isPressed keeps the release from shooting.
            if (nextPosY < 0.02f || nextPosY > 0.98f ||
               nextPosX < 0.02f || nextPosX > 0.98f)
            {
                outOfscreen = true;
                isPressed = false;
                ClearAim();
                Bow.GetComponent<Animator>().Play("Bow_Back_Clip");
                Camera.main.fieldOfView = 110;
            }
            else
            {
                outOfscreen = false;
            }

            // Needs currentArrow, so SpawnArrow must have run before the draw.
            UpdateBowTransform();
        }
    }

    /// <summary>
    /// Same string layout as Update, but without the activeInHierarchy check on the nock.
    /// </summary>
    private void UpdateBowString()
    {
        BowString.SetPosition(0, BowStringStart.transform.position);
        BowString.SetPosition(2, BowStringEnd.transform.position);

        if (BowStringMiddle != null && !isArrowShooted)
        {
            BowString.SetPosition(1, BowStringMiddle.transform.position);
        }
        else
        {
            BowString.SetPosition(1, BowStringStart.transform.position);
        }
    }

    void UpdateBowTransform()
    {
        // The arrow is pulled back along a fixed local offset scaled by normalizedPower; at 0.5 it
        // sits at (-0.82, -0.45, 0.245).
        currentArrow.transform.localPosition = new Vector3(-1.64f, -.9f, .49f) * normalizedPower;

        Bow.transform.eulerAngles = new Vector3(0f, -180 + angle_Y, angle_Z);

        // The limb target angle follows power, so 45 gives 30; damper 40 holds the limbs steady
        // during the draw.
        js.targetPosition = power / 1.5f;
        js.damper = 40f;
        bowJoint_2.spring = bowJoint_1.spring = js;
    }

    /// <summary>
    /// Nocks an arrow at newPos: the bow is reset to face back, and the first inactive pooled arrow
    /// becomes currentArrow.
    /// </summary>
    public void SpawnArrow(Vector3 newPos, float lifeTime = 1f)
    {
        isArrowShooted = false;
        Bow.transform.position = newPos;
        Bow.transform.rotation = Quaternion.Euler(new Vector3(0f, -180, 0f));

        for (int i = 0; i < Arrows.Count; i++)
        {
            if (!Arrows[i].activeInHierarchy)
            {                
                currentArrow = Arrows[i];
                currentArrow.SetActive(true);
                // Kinematic, so the arrow rides on the bow until Shoot hands it to physics.
                currentArrow.GetComponent<Rigidbody>().isKinematic = true;
                currentArrow.GetComponent<Arrow>().arrowLifeTime = lifeTime;
                currentArrow.transform.parent = Bow.transform;
                currentArrow.transform.localPosition = Vector3.zero;
                currentArrow.transform.rotation = Quaternion.Euler(new Vector3(0, -90, 0));

                startPos = currentArrow.transform.localPosition;

                arrowRigidbody = currentArrow.GetComponent<Rigidbody>();

                currentArrow.transform.Find("Particle").gameObject.SetActive(false);

                // The arrow prefab must have this child path; the string's middle point follows
                // it.
                BowStringMiddle = currentArrow.transform.GetChild(0).GetChild(2);
                return;
            }
        }
        
        // No free arrow: AddPoolArrow grows the pool, and its call back into SpawnArrow finds the
        // new inactive arrow and stops.
        AddPoolArrow(newPos, lifeTime);
    }

    void AddPoolArrow(Vector3 newPos, float lifeTime)
    {
        GameObject newArrow = Instantiate(ArrowPrefab);
        newArrow.SetActive(false);
        Arrows.Add(newArrow);
        SpawnArrow(newPos, lifeTime);
    }
   
    void Shoot() 
    {
        isPressed = false;

        arrowRigidbody.isKinematic = false;
        if (GameController.data.fpvMode)
        {
            // Force is applied in the arrow's own axes, scaled by the time-built power.
            arrowRigidbody.AddRelativeForce(transform.forward * power, ForceMode.Impulse);
        }
        else
        {
            arrowRigidbody.AddForce(ThrowForce, ForceMode.Impulse);
        }
        // Adds a spin about the arrow's local z axis at launch.
        arrowRigidbody.AddRelativeTorque(0f, 0f, -180f, ForceMode.Impulse);

        isArrowShooted = true;
        currentArrow.GetComponent<Arrow>().SetThrown(ThrowForce);
        
        currentArrow.GetComponent<AudioSource>().Stop();
        currentArrow.GetComponent<AudioSource>().clip = null;
        currentArrow.GetComponent<AudioSource>().pitch = 1f;
        currentArrow.GetComponent<AudioSource>().volume = IO.data.sound_volume;
        // Resets the arrow's own source, then plays a random shot clip at the saved sound volume.
        currentArrow.GetComponent<AudioSource>().PlayOneShot(SoundController.data.arrowShots[Random.Range(0, SoundController.data.arrowShots.Length)], 1);
    
        currentArrow.transform.Find("Particle").gameObject.SetActive(true);

        SoundController.data.PlayArrowShot();
        // Target 0 with low damping lets the limbs spring back to rest.
        js.targetPosition = 0;
        js.damper = 1f;
        
        bowJoint_2.spring = bowJoint_1.spring = js;

        BowString.SetPosition(1, BowStringStart.transform.position);

        // The next first-person draw starts low again, since the clamp lifts 0 only to 0.2.
        power = 0;

        FPV_CrossHair.SetActive(false);
        // The AdaptiveCamera instance is detached from its parent.
        AdaptiveCamera.instance.gameObject.transform.parent = null;

        Stop_Play_Image.SetActive(true);
        HandImage.SetActive(true);

        // Touch_Active hides the two images again 3 seconds (scaled time) later.
        Invoke("Touch_Active", 3f);
    }

    void Touch_Active() {
        Stop_Play_Image.SetActive(false);
        HandImage.SetActive(false);
    }

    void UpdateTrajectory(Vector3 startPos, Vector3 forceVector)
    {
        if (GameController.data.fpvMode)
        {
            FPV_CrossHair.SetActive(true);

            float z = Bow.transform.position.x;

            // Example: bow x of 400 gives a crosshair parent depth of 2.
            float zoomZ = Mathf.Sqrt(z / 100);

            FPV_CrossHair.transform.parent.transform.localPosition = new Vector3(0, 0, zoomZ);
            // The crosshair moves deeper by up to 9 units and turns up to 180 degrees as power
            // rises.
            FPV_CrossHair.transform.localPosition = -new Vector3(-.15f, .3f, 9 * normalizedPower);
            FPV_CrossHair.transform.localEulerAngles = new Vector3(0f, 0f, 180f * normalizedPower);

        }
        else
        {
            // Speed and launch angle come from the x and y of the velocity.
            float velocity = Mathf.Sqrt((forceVector.x * forceVector.x) + (forceVector.y * forceVector.y));
            float angle = Mathf.Rad2Deg * (Mathf.Atan2(forceVector.y, forceVector.x));

            float f_t = 0;

            f_t += 0.05f;
            if (isAimExtended)
            {

                // Point i sits at time 0.05 × (i + 1), so i = 2 is at 0.15 s and i = 9 at 0.5 s.
                // Points 0 and 1 are skipped and stay hidden.
                for (int i = 0; i < trajectoryPointsCount; i++)
                {
                    if (i > 1)
                    {

                        float dx = velocity * f_t * Mathf.Cos(angle * Mathf.Deg2Rad);
                        float dy = velocity * f_t * Mathf.Sin(angle * Mathf.Deg2Rad) - (Physics2D.gravity.magnitude * f_t * f_t) / 2f;
                        Vector3 pos = new Vector3(startPos.x + dx, startPos.y + dy, 0);

                        TrajectoryPoints[i].transform.position = pos;
                        // Dots shrink along the arc: i = 2 has scale 0.8 and i = 9 has 0.1.
                        float scale = 1 - ((float)i / trajectoryPointsCount);
                        TrajectoryPoints[i].transform.localScale = new Vector3(scale, scale, 1);
                        TrajectoryPoints[i].GetComponent<Renderer>().sortingOrder = i;
                        TrajectoryPoints[i].GetComponent<Renderer>().enabled = true;
                        // Each dot faces the velocity direction at its time, with vertical speed
                        // reduced by gravity × time.
                        TrajectoryPoints[i].transform.eulerAngles = new Vector3(0, 0,
                            Mathf.Atan2(forceVector.y - Physics.gravity.magnitude * f_t, forceVector.x) * Mathf.Rad2Deg);
                    }
                    f_t += 0.05f;
                }
            }
            else
            {
                // Without extended aim, a single crosshair marks the point reached after 0.2 s.
                f_t = 0.2f;
                float dx = velocity * f_t * Mathf.Cos(angle * Mathf.Deg2Rad);
                float dy = velocity * f_t * Mathf.Sin(angle * Mathf.Deg2Rad) - (Physics2D.gravity.magnitude * f_t * f_t) / 2f;
                TPV_CrossHair.transform.position = new Vector3(startPos.x + dx, startPos.y + dy, 0);
                TPV_CrossHair.transform.localScale = new Vector3(Mathf.Lerp(0f, 1.5f, normalizedPower), Mathf.Lerp(0f, 1.5f, normalizedPower), 1);
                TPV_CrossHair.transform.localRotation = Quaternion.Euler(0f, 0f, 360f * normalizedPower);
                Color newColor = TPV_CrossHair.transform.GetChild(0).GetComponent<SpriteRenderer>().color;
                // Blue fades from 1 to 0 as power rises, so the marker's tint changes with draw
                // strength.
                newColor.b = 1f - normalizedPower;
                TPV_CrossHair.transform.GetChild(0).GetComponent<SpriteRenderer>().color = newColor;

                TPV_CrossHair.SetActive(true);
            }
        }
    }

    public void UpdateAim()
    {
        if (GameController.data.fpvMode)
        {
            FPV_CrossHair.SetActive(true);
        }
        else
        {
            FPV_CrossHair.SetActive(false);
        }
    }

    void ClearAim()
    {
        for (int i = 0; i < TrajectoryPoints.Count; i++)
        {
            TrajectoryPoints[i].GetComponent<Renderer>().enabled = false;
        }

        TPV_CrossHair.SetActive(false);
        FPV_CrossHair.SetActive(false);
    }

    /// <summary>
    /// Example at sensitivity 1: a drag from (0.5, 0.5) to (0.7, 0.4) gives (0.2, -0.1), which
    /// scales and flips to (-20, 6), a force of about 20.9.
    /// </summary>
    Vector2 GetForceFrom(Vector3 fromPos, Vector3 toPos)
    {
        float coefX = 100f * IO.data.sensivity;
        float coefY = 60f * IO.data.sensivity;

        Vector2 p1 = new Vector2(toPos.x, toPos.y);
        Vector2 p2 = new Vector2(fromPos.x, fromPos.y);
        Vector2 vector = p1 - p2;
        vector = -new Vector2(vector.x * coefX, vector.y * coefY);
        // Before the magnitude clamp, x is forced to -10 or lower, so a drag the wrong way still
        // launches forward at minimum push.
        vector = new Vector2(Mathf.Clamp(vector.x, float.NegativeInfinity, -minPowerX), vector.y);
        // Scales the whole vector down to length 45 at most, keeping its direction.
        vector = Vector2.ClampMagnitude(vector, maxPowerX);

        return vector;
    }
}
