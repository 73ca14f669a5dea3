/*
 * Turns the sphere object either from the device gyroscope (gyro mode) or from one-finger touch
 * drags. Both paths build the target angles on a hidden helper object. setSphereEulerAngels then
 * moves the sphere a quarter of the way toward them each frame through a second helper. The static
 * doProcess flag pauses all input and clears momentum. initialY holds 1000 until the first gyro
 * frame records a yaw, and resetYRot sets it back so the yaw is recorded again. Start turns gyro
 * mode on only on devices with a gyroscope.
 */
using UnityEngine;

public class GyroController : MonoBehaviour
{
	public static GyroController instance;


    Quaternion inverseInitialRotation;
    public GameObject camera;
    public GameObject sphere;
    
    
	public bool GyroEnabled = true;
	bool gyroEnabled = true;
	
	Quaternion referanceRotation = Quaternion.identity;

    Vector3 newLerpSphereEulerAngles;

    float timeScale;

    public AudioSource sound;

	bool debug = true;
	
	bool isGyroAvailable;
	
	
	
	/// <summary>
	/// Helper objects created in Start whose transforms convert between Euler angles and rotations
	/// without touching the scene's visible objects.
	/// </summary>
	Quaternion sphereRotation = new Quaternion();
	
	
	float scale = 1f;
	float zoomSpeed = 20f;
	
	Quaternion attitude;
	
	float deltaX = 0;
	float deltaY = 0;
	float deltaZ = 0;
	float deltaW = 0;
	
	Quaternion cameraBase;
	
	
	
	Quaternion newQ = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
	
	
	GameObject dummyCamSphere;
	GameObject dummyCamSphere2;

    
	public float raySize = 55f;
	
    /// <summary>
    /// Rotation in degrees for the current frame, set from the touch drag and cleared once it has
    /// been applied.
    /// </summary>
    public Vector3 momentum;

    // instantiate
    protected void Start()
    {
		instance = this;

		dummyCamSphere = new GameObject ("DummyCamSphere");
        dummyCamSphere2 = new GameObject("DummyCamSphere2");
		
		timeScale = Time.timeScale;
		

        newLerpSphereEulerAngles = sphere.transform.localEulerAngles;


        if (SystemInfo.supportsGyroscope)
        {
            gyroModeOn();

            Input.gyro.enabled = true;
            Debug.Log("GyroEnabled");
           
        }
        else
        {
        }
    }

	/// <summary>
	/// Static, so any script can halt input for every controller.
	/// </summary>
	public static bool doProcess = true;
	

	
	public static bool isGyroMode;

    private float initialY = 1000;

    static Quaternion ConvertRotation(Quaternion q)
    {
        return new Quaternion(q.x, q.y, -q.z, -q.w);
    }

    public void resetYRot()
    {
        initialY = 1000;
    }


    public void gyroModeOn()
    {
        isGyroMode = true;
        // Keeps the 1000 value if no yaw has been recorded yet; otherwise it zeroes the recorded
        // yaw.
        if (initialY != 1000)
        {
            initialY = 0;
        }
    }


    public void gyroModeOFF()
    {
        isGyroMode = false;
    }




    protected void Update()
    {

		if (! doProcess){
			momentum = new Vector3(0, 0, 0);
			return;
		}
		
		if (isGyroMode)
        {    
            Transform dummyTransform = dummyCamSphere.transform;
            // The helper starts from identity each frame, so the gyro angles are applied to a
            // fixed base and never pile up.
            dummyTransform.localRotation = Quaternion.identity;

            Vector3 gyroRotation = Input.gyro.attitude.eulerAngles;
            dummyTransform.transform.Rotate(new Vector3(90, 0, 0));
            // The recorded yaw offset is only applied once initialY holds a real value.
            if (initialY != 1000)
            {
                dummyTransform.transform.Rotate(new Vector3(0, 0, initialY - 180.4901F));
            }

            // final

            

            dummyTransform.transform.Rotate(new Vector3(-gyroRotation.x,-gyroRotation.y, gyroRotation.z));

           
            // On the first gyro frame after a reset, the resulting yaw is recorded and used from
            // the next frame on.
            if (initialY == 1000)
            {
                initialY = dummyTransform.localEulerAngles.y;
            }

            setSphereEulerAngels(dummyTransform.localEulerAngles);
        }
        else
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
					// debug
					MenuHandler.instance.debugText.text = string.Empty;
					
					// Drags count only in the left 80% of the screen: with a width of 1000, a
					// touch beyond x = 800 sets zero momentum.
					if (Input.GetTouch(0).position.x < Screen.currentResolution.width - Screen.currentResolution.width * 0.2f){
						MenuHandler.instance.debugText.text += "!! ";
						
						Touch touch = Input.GetTouch(0);
						if (touch.deltaTime!= 0){
							// Scaling by Time.deltaTime over touch.deltaTime turns movement per
							// touch interval into movement per frame.
							Vector2 delta = -touch.deltaPosition * Time.deltaTime / touch.deltaTime;
							// Vertical drag pitches the sphere and horizontal drag yaws it. A drag
							// across the full screen height in one frame gives 300 degrees of
							// pitch, and one across the full width gives 400 degrees of yaw.
							momentum = new Vector3(delta.y / Screen.currentResolution.height * 300,  -delta.x / Screen.currentResolution.width * 400, 0);
						}
						}else{
							momentum = new Vector3(0, 0, 0);
						}
                }
            }

            Transform dummyTransform = dummyCamSphere.transform;
            
            // Starts from the sphere's current angles, so the touch rotation adds to where the
            // sphere already is.
            dummyTransform.localEulerAngles = sphere.transform.localEulerAngles;

            dummyTransform.Rotate(momentum);

            #region define roll
            Vector3 ea3 = dummyTransform.eulerAngles;
            // The world roll is zeroed so that drags never tilt the horizon.
            ea3.z = 0;

            dummyTransform.eulerAngles = ea3;
            #endregion
            setSphereEulerAngels(dummyTransform.localEulerAngles);
            oldCoord = Input.mousePosition;


            // Clearing momentum makes the sphere turn only on frames with a new drag.
            momentum = new Vector3(0,0,0);
        }
    }

    /// <summary>
    /// Each frame the sphere moves 25% of the way toward the target, so about 0.75^n of the gap is
    /// left after n frames; after 3 frames that is about 42%.
    /// </summary>
    void setSphereEulerAngels(Vector3 newSphereEulerAngles){



        Transform dummyTransform2 = dummyCamSphere2.transform;

        dummyTransform2.localRotation = Quaternion.identity;


        dummyTransform2.localEulerAngles = newSphereEulerAngles;


        sphere.transform.localRotation = Quaternion.Slerp(sphere.transform.localRotation, dummyTransform2.localRotation,0.25f);
       

    }

    protected void OnGUI() { }

    Vector3 oldCoord = new Vector3(0, 0, 0);

}
