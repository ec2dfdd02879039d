/*
 * Runs a native face tracker through RigidFaceTrackingBridge and shows the camera feed on a
 * textured plane sized to fill the view. Start builds the plane, material and two textures, then
 * starts the camera. Each Update passes the texture IDs to the bridge, reads back a detection code
 * and a pose, and moves and shows or hides a lazily created Face Pivot that takes in any active
 * scene objects named faceObject and faceMask. ChangeCamera and OnStartPlugin rerun Start, and the
 * m_isChanging and m_pluginStarted flags make that rerun reuse the existing mesh components.
 */
using UnityEngine;
using System;


public class RigidFaceTracking : MonoBehaviour
{

    /// <summary>
    /// 0 gives 320x240, 2 gives 1280x720 and any other value 640x480; only 2 gives the background
    /// plane a 16:9 aspect.
    /// </summary>
    public int videoCaptureMode = 1;
    public bool UseFrontal = false;
    public bool MirrorVideo = true;
    /// <summary>
    /// Taken as a horizontal angle in degrees; converted to a vertical angle in landscape and used
    /// unchanged in portrait.
    /// </summary>
    public float CameraFOVX = 55f;

    public bool IsDetected
    {
        get
        {
            return m_isDetected;
        }
    }                               //监测

    public bool ScreenDebug = true;
    /// <summary>
    /// True only while ChangeCamera reruns Start; PrepareBackgroundPlane reads it to reuse the
    /// existing MeshFilter and to skip adding a MeshRenderer.
    /// </summary>
    public bool IsChanging
    {
        get
        {
            return m_isChanging;
        }
    }

    RigidFaceTrackingBridge.xmgTrackingParams trackingParams = new RigidFaceTrackingBridge.xmgTrackingParams();
    RigidFaceTrackingBridge.xmgRigidFaceData rigidData = new RigidFaceTrackingBridge.xmgRigidFaceData();

    GameObject m_facePivot = null;
    GameObject m_faceObject = null;
    GameObject m_faceMask = null;

    RigidFaceTrackingBridge.xmgVideoCaptureOptions videoOptions = new RigidFaceTrackingBridge.xmgVideoCaptureOptions();

    Texture2D imgTexture;
    /// <summary>
    /// Half the capture size in each dimension, e.g. 320x240 for mode 1, and bound to the shader's
    /// _UVTex slot.
    /// </summary>
    Texture2D uvTexture;
    int textureId_uv;

    string m_debugStatus = string.Empty;
    bool m_isDetected = false;
    bool m_isChanging = false;


    //-------------Reference-------------
    bool m_pluginStarted = true;


    void Start()
    {
        videoOptions.resolution_mode = videoCaptureMode;
        videoOptions.frontal = UseFrontal ? 1 : 0;
        videoOptions.focus_mode = 1;
        videoOptions.exposure_mode = 1;
        videoOptions.while_balance_mode = 0;

        // Must run before the textures are attached, because it replaces renderer.material with a
        // new Custom/YShader material and textures set earlier would be lost.
        PrepareBackgroundPlane();
        trackingParams.m_detect_without_eyes = 0;
        videoOptions.focus_mode = 1;
        // Sized to the full capture, e.g. 640x480 for mode 1; its native ID is kept in
        // videoOptions.textureId for the per-frame bridge call.
        imgTexture = new Texture2D(GetVideoCaptureWidth(), GetVideoCaptureHeight(), TextureFormat.ARGB32, false);
        renderer.material.mainTexture = imgTexture;
        videoOptions.textureId = imgTexture.GetNativeTextureID();

        uvTexture = new Texture2D(GetVideoCaptureWidth() / 2, GetVideoCaptureHeight() / 2, TextureFormat.ARGB32, false);
        renderer.material.SetTexture("_UVTex", uvTexture);
        textureId_uv = uvTexture.GetNativeTextureID();

        // Rotation code for the bridge from screen orientation and camera side; orientations not
        // listed keep 1, and Update repeats the same mapping when the device turns.
        int rotation = 1;

        if (Screen.orientation == ScreenOrientation.LandscapeRight)
            rotation = 2;
        else if (Screen.orientation == ScreenOrientation.Portrait)
            rotation = this.UseFrontal ? 1 : 3;
        else if (Screen.orientation == ScreenOrientation.LandscapeLeft)
            rotation = 0;
        else if (Screen.orientation == ScreenOrientation.PortraitUpsideDown)
            rotation = this.UseFrontal ? 3 : 1;

        // The cast maps by the enums' underlying values; this seeds the value Update compares
        // with, so an unchanged orientation is not resent.
        currentDeviceOrientation = (DeviceOrientation)Screen.orientation;
        double verticalFov = CameraFOVX * 3.1415 / 180.0;

        RigidFaceTrackingBridge.StartCameraAndInitialize(videoOptions.resolution_mode, UseFrontal, verticalFov, rotation, false);
    }



    //-----------------------
    public void OnDisablePlugin()
    {

        // m_pluginStarted is cleared here so that the next Start reuses the existing MeshFilter.
        m_pluginStarted = false;
        // Calls OnDisable directly, releasing the native tracker and destroying the Face Pivot
        // while this component stays enabled.
        OnDisable();
    }

    public void OnStartPlugin()
    {
        // Start runs while m_pluginStarted is still false, so PrepareBackgroundPlane reuses the
        // MeshFilter instead of adding one.
        Start();
        m_pluginStarted = true;
    }

    //-----------------------
    public void ChangeCamera(bool _useFrontal)
    {
        // Held true across the rerun of Start so PrepareBackgroundPlane reuses the MeshFilter and
        // MeshRenderer.
        m_isChanging = true;
        UseFrontal = _useFrontal;
        MirrorVideo = UseFrontal;
        // The native side is released before Start calls StartCameraAndInitialize again with the
        // new camera side; the Face Pivot is kept.
        RigidFaceTrackingBridge.Release();
        Start();
        m_isChanging = false;

    }


    void OnDisable()
    {
        RigidFaceTrackingBridge.Release();
        // Destroying the pivot also destroys faceObject and faceMask when CreateObjects has moved
        // them under it.
        DisposeObjects();
    }

    void Update()
    {
        // Read as detection code at index 0, position at 1 to 3 and Euler angles at 4 to 6.
        float[] result = RigidFaceTrackingBridge.SetGLTextureID_YUV(videoOptions.textureId, textureId_uv);

        int detected = (int)result[0];

        rigidData.m_position = new Vector3(result[1], result[2], result[3]);
        rigidData.m_euler = new Vector3(result[4], result[5], result[6]);

        // Orientation changes are sent only while the code is exactly 0, so a turn during tracking
        // or under a negative code waits; FaceUp, FaceDown and Unknown are ignored, keeping the
        // last usable orientation.
        if (detected == 0)
        {
            DeviceOrientation orientation = Input.deviceOrientation;
            if (orientation != currentDeviceOrientation && orientation != DeviceOrientation.FaceUp && orientation != DeviceOrientation.FaceDown && orientation != DeviceOrientation.Unknown)
            {
                int rotation = 1;
                if (orientation == DeviceOrientation.Portrait)
                    rotation = this.UseFrontal ? 1 : 3;
                else if (orientation == DeviceOrientation.LandscapeRight)
                    rotation = 2;
                else if (orientation == DeviceOrientation.LandscapeLeft)
                    rotation = 0;
                else if (orientation == DeviceOrientation.PortraitUpsideDown)
                    rotation = this.UseFrontal ? 3 : 1;
                RigidFaceTrackingBridge.SetNewDeviceOrientation(rotation);
                currentDeviceOrientation = orientation;
            }
        }

        if (detected > 0)
        {       					//代表有偵測到
            ShowObject(true);
            UpdateObjectPosition();
        }

        if (detected <= 0)
        {									//代表沒有偵測到啦啦啦!
            // Every code at or below 0, -11 included, hides the pivot's renderers.
            ShowObject(false);
        }


        UpdateDebugDisplay(detected);

    }

    void OnGUI()
    {
        if (ScreenDebug)
        {
            GUILayout.Label(m_debugStatus);

            if (Input.deviceOrientation == DeviceOrientation.Portrait)
                GUILayout.Label("Portrait");
            if (Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
                GUILayout.Label("PortraitUpsideDown");
            if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
                GUILayout.Label("LandscapeLeft");
            if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)
                GUILayout.Label("LandscapeRight");
            if (Input.deviceOrientation == DeviceOrientation.FaceUp)
                GUILayout.Label("FaceUp");
            if (Input.deviceOrientation == DeviceOrientation.FaceDown)
                GUILayout.Label("FaceDown");
            if (Input.deviceOrientation == DeviceOrientation.Unknown)
                GUILayout.Label("Unknown");
        }
    }

    void UpdateDebugDisplay(int iDetected)
    {
        // Only positive codes count as detected; -11 has its own message and every other code, 0
        // included, reads as not detected.
        if (iDetected > 0)
        {
            m_debugStatus = "Face Detected";
        }
        else if (iDetected == -11)
        {
            m_debugStatus = "Protection Alert - Please reload the plugin";
        }
        else
        {
            m_debugStatus = "Face Not Detected";
        }
    }

    void ShowObject(bool state)
    {
        m_isDetected = state;
        CreateObjects();

        Renderer[] renderers = m_facePivot.GetComponentsInChildren<Renderer>();

        foreach (Renderer renderer in renderers)// toggle all renderers
        {
            renderer.enabled = state;
        }
    }

    void CreateObjects()
    {
        // The search runs only while no pivot exists, so a faceObject or faceMask that appears
        // later is not taken in.
        if (m_facePivot == null)
        {
            m_facePivot = new GameObject("Face Pivot");

            // FindObjectsOfType skips inactive objects, so an inactive faceObject or faceMask is
            // not found.
            GameObject[] objList = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));

            foreach (GameObject obj in objList)
            {						//加入人臉的檢測應用
                if (obj.name == "faceObject")
                {
                    m_faceObject = obj;
                    // The pivot takes faceObject's old parent before faceObject moves under it, so
                    // faceObject sits one level deeper and follows the pose written to the pivot.
                    m_facePivot.transform.parent = m_faceObject.transform.parent;
                    m_faceObject.transform.parent = m_facePivot.transform;

                    Renderer[] renderers = m_faceObject.GetComponentsInChildren<Renderer>();
                    foreach (Renderer renderer in renderers)
                    {
                        // Queue 3020 follows Unity's Transparent queue value 3000, so these
                        // materials draw after ordinary transparent geometry.
                        renderer.material.renderQueue = 3020;
                    }
                }

                if (obj.name == "faceMask")
                {
                    m_faceMask = obj;
                    // Unlike faceObject, the mask does not hand its parent to the pivot; with no
                    // faceObject the pivot stays at the scene root.
                    m_faceMask.transform.parent = m_facePivot.transform;
                }
            }

        }
    }

    void UpdateObjectPosition()
    {
        CreateObjects();

        if (m_facePivot)
        {
            Vector3 position = rigidData.m_position;
            // The tracker's y is negated: a reported (10, 20, 500) becomes (10, -20, 500) before
            // mirroring.
            position.y = -position.y;

            Vector3 xmgEuler = rigidData.m_euler;

            Quaternion rotation = Quaternion.Euler(xmgEuler);
            // Negating the quaternion's y and z reflects the rotation across the YZ plane, and
            // negating x reflects the position the same way, e.g. (10, -20, 500) becomes (-10,
            // -20, 500).
            if (MirrorVideo)
            {
                rotation.y = -rotation.y;
                rotation.z = -rotation.z;
                position.x = -position.x;
            }

            m_facePivot.transform.position = position;
            m_facePivot.transform.rotation = rotation;
        }
    }

    void DisposeObjects()
    {
        Destroy(m_facePivot.gameObject);
    }

    void PrepareBackgroundPlane()
    {
        Camera.main.transform.position = new Vector3(0, 0, 0);

        // Unity allows one MeshFilter per object, so a rerun of Start must fetch the existing one;
        // only the first pass, with both flags at their initial values, adds it.
        if (m_isChanging || !m_pluginStarted)
        {
            gameObject.GetComponent<MeshFilter>().mesh = createPlanarMesh();
        }
        else
        {
            gameObject.AddComponent<MeshFilter>().mesh = createPlanarMesh();
        }

        float aspect = 4.0f / 3;
        if (videoOptions.resolution_mode == 2)
        {
            aspect = 16.0f / 9.0f;
        }

        double vertAngleRad = CameraFOVX / 2.0 * Math.PI / 180.0;
        // Converts the horizontal angle to the vertical angle Unity's fieldOfView expects, via
        // tan(v/2) = tan(h/2) / aspect: for 55 degrees at 4:3, tan 27.5 is about 0.521, times 0.75
        // is 0.390, so v is about 42.7 degrees.
        double angleX = Math.Atan((1.0 / aspect) * Math.Tan(vertAngleRad)) * 2;
        Camera.main.fieldOfView = (float)(angleX * 180.0 / Math.PI);

        if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
        {
            Camera.main.fieldOfView = CameraFOVX;
        }

        double fDistance = 700.0;
        transform.position = new Vector3(0, 0, (float)fDistance);

        //calculate the scale so that it can fit in screen

        double tanAngleY = Math.Tan(Camera.main.fieldOfView / 2 * Math.PI / 180.0);

        float direction = 1.0f;
        if (videoOptions.frontal == 0)
            direction = -1;

        if (Screen.orientation != ScreenOrientation.Portrait && Screen.orientation != ScreenOrientation.PortraitUpsideDown)
        {//also check the aspect ratio
            direction = 1.0f;
            // The quad spans -1 to 1, so a half-height of distance times tan(half vertical FOV)
            // fills the view height at z 700: with 42.7 degrees that is about 273, and the width
            // 273 x 4/3 is about 364.
            double scalewidth = fDistance * tanAngleY * aspect;
            double scaleheight = fDistance * tanAngleY;
            if (MirrorVideo)
                transform.localScale = new Vector3(direction * (float)(-scalewidth), direction * (float)scaleheight, 1);
            else
                transform.localScale = new Vector3(direction * (float)(scalewidth), direction * (float)scaleheight, 1);
        }
        else
        {
            // In portrait the width is divided by the aspect instead: with 55 degrees the height
            // is about 700 x 0.521 = 364 and the width 364 / 1.333 = 273, a frame taller than
            // wide.
            double scalewidth = fDistance * tanAngleY / aspect;
            double scaleheight = fDistance * tanAngleY;
            if (MirrorVideo)
                transform.localScale = new Vector3((float)(-scalewidth), (float)scaleheight, 1);
            else
                transform.localScale = new Vector3((float)(scalewidth), (float)scaleheight, 1);
        }

        if (!renderer && !m_isChanging)
            gameObject.AddComponent<MeshRenderer>();

        renderer.material = new Material(Shader.Find("Custom/YShader"));

    }

    Mesh createPlanarMesh()
    {
        // Corners run top-left, top-right, bottom-right, bottom-left; each UV set below assigns
        // texture corners to these, rotating or flipping the video for the orientation and camera.
        Vector3[] vertices =  {
            new Vector3(-1, 1, 0),
            new Vector3(1, 1, 0),
            new Vector3(1, -1, 0),
            new Vector3(-1, -1, 0)
        };

        Vector2[] uvs;

        // Landscape orientations get the same UVs for both cameras; back-camera upside-down
        // portrait and any unlisted orientation fall to the last branch, which matches
        // front-camera portrait.
        if (Screen.orientation == ScreenOrientation.Portrait && UseFrontal)
            uvs = new Vector2[]{new Vector2(1,0), new Vector2(1,1),new Vector2(0,1),new Vector2(0,0)};
        else if (Screen.orientation == ScreenOrientation.LandscapeRight && UseFrontal)
            uvs = new Vector2[]{new Vector2(1,1), new Vector2(0,1),new Vector2(0,0),new Vector2(1,0)};	
        else if (Screen.orientation == ScreenOrientation.LandscapeLeft && UseFrontal)
            uvs = new Vector2[]{new Vector2(0,0), new Vector2(1,0),new Vector2(1,1),new Vector2(0,1)};	
        else if (Screen.orientation == ScreenOrientation.PortraitUpsideDown && UseFrontal)
            uvs = new Vector2[]{new Vector2(0,1), new Vector2(0,0),new Vector2(1,0),new Vector2(1,1)};
        else if (Screen.orientation == ScreenOrientation.Portrait && !UseFrontal)
            uvs = new Vector2[]{new Vector2(0,1), new Vector2(0,0),new Vector2(1,0),new Vector2(1,1)};
        else if (Screen.orientation == ScreenOrientation.LandscapeRight && !UseFrontal)
            uvs = new Vector2[]{new Vector2(1,1), new Vector2(0,1),new Vector2(0,0),new Vector2(1,0)};
        else if (Screen.orientation == ScreenOrientation.LandscapeLeft && !UseFrontal)
            uvs = new Vector2[]{new Vector2(0,0), new Vector2(1,0),new Vector2(1,1),new Vector2(0,1)};
        else
            uvs = new Vector2[]{new Vector2(1,0), new Vector2(1,1),new Vector2(0,1),new Vector2(0,0)};

        int[] triangles = { 0, 1, 2, 0, 2, 3 };
        Mesh mesh = new Mesh() { vertices = vertices, triangles = triangles, uv = uvs };

        return mesh;
    }

    int GetVideoCaptureWidth()
    {
        if (videoCaptureMode == 0)
            return 320;
        else if (videoCaptureMode == 2)
            return 1280;
        return 640;
    }

    int GetVideoCaptureHeight()
    {
        if (videoCaptureMode == 0)
            return 240;
        else if (videoCaptureMode == 2)
            return 720;
        return 480;
    }

    int GetProcessingWidth()
    {
        if (videoCaptureMode == 0)
            return 320;
        else if (videoCaptureMode == 2)
            return 640;
        return 320;
    }

    int GetProcessingHeight()
    {
        if (videoCaptureMode == 0)
            return 240;
        else if (videoCaptureMode == 2)
            return 360;
        return 240;
    }

    void PrintDeviceOrientation()
    {
        if (Input.deviceOrientation == DeviceOrientation.Unknown) Debug.Log("Unknown");
        if (Input.deviceOrientation == DeviceOrientation.Portrait) Debug.Log("Portrait");
        if (Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown) Debug.Log("PortraitUpsideDown");
        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft) Debug.Log("LandscapeLeft");
        if (Input.deviceOrientation == DeviceOrientation.LandscapeRight) Debug.Log("LandscapeRight");
        if (Input.deviceOrientation == DeviceOrientation.FaceUp) Debug.Log("FaceUp");
        if (Input.deviceOrientation == DeviceOrientation.FaceDown) Debug.Log("FaceDown");
    }

    void PrintDeviceCurrentOrientation()
    {
        if (currentDeviceOrientation == DeviceOrientation.Unknown) Debug.Log("Unknown");
        if (currentDeviceOrientation == DeviceOrientation.Portrait) Debug.Log("Portrait");
        if (currentDeviceOrientation == DeviceOrientation.PortraitUpsideDown) Debug.Log("PortraitUpsideDown");
        if (currentDeviceOrientation == DeviceOrientation.LandscapeLeft) Debug.Log("LandscapeLeft");
        if (currentDeviceOrientation == DeviceOrientation.LandscapeRight) Debug.Log("LandscapeRight");
        if (currentDeviceOrientation == DeviceOrientation.FaceUp) Debug.Log("FaceUp");
        if (currentDeviceOrientation == DeviceOrientation.FaceDown) Debug.Log("FaceDown");
    }
    DeviceOrientation currentDeviceOrientation = DeviceOrientation.Portrait;
}
