using UnityEngine;

/// <summary>
/// Sizes the orthographic camera to a whole-number multiple of the target pixel size and snaps its
/// position to screen pixels.
/// </summary>
public class PixelCamera : MonoBehaviour
{
	public GameObject followTarget; // The player, the camera origin point
	
	private Camera _camera; // The camera we are using (recommeded to have extended viewport for this script to work properly)
	private int _currentScreenWidth; // We store the current resoluton to check if changed on font-end (window resizing)
	private int _currentScreenHeight; // We store the current resolution to check if changed on front-end (window resizing)
	private Vector2 _winSize;    // #HackFix for crappy MacOS on load resizing issues
	
    public Vector2 targetViewportSizeInPixels = new Vector2(480.0f,320.0f);	// We set a size of the viewport that is widescreen of what we look for (this should match sprite pixel size ratio)
    public bool lockToPixels = true;	// Pixel perfect moving means we floor values so that moves are consistent for each pixel size
    public float pixelsPerUnit = 32.0f;	// Pixels per unit that can move is always smaller than resize done by viewport (viewport is ±1.0, this can be 8.0 or such)
    private float _pixelLockedPPU = 32.0f;	// Calculated pixels per unit in relation to search
	
	protected void Start()
	{
		_camera = GetComponent<Camera>();
		if (!_camera) {
            Debug.LogWarning("No camera for pixel perfect cam to use");
        } else {
		    _camera.orthographic = true;
		    ResizeCamToTargetSize();
		}
	}
	
	public void ResizeCamToTargetSize()
	{
		// Recomputes only when the resolution differs from the one last applied.
		if(_currentScreenWidth != Screen.width || _currentScreenHeight != Screen.height)
		{
			float widthRatio = Screen.width / targetViewportSizeInPixels.x;
			float heightRatio = Screen.height / targetViewportSizeInPixels.y;
			float ratio = 0.0f;
			
			// The smaller of the two ratios is used so the whole target viewport fits, e.g.
			// 1920x1080 against 480x320 gives min(4, 3.375) = 3.
			if(widthRatio > heightRatio) {
				ratio = heightRatio;
			} else {
				ratio = widthRatio;
			}
			
			int floorRatio = Mathf.FloorToInt(ratio);
			
			// Windows smaller than the target still get scale 1 rather than zero, which would
			// divide by zero below.
			if(floorRatio < 1)
				floorRatio = 1;
			
			// With height 1080, scale 3 and 32 PPU this is 1080/2/3 = 180, then 180/32 = 5.625.
			float expectedSize = (float)Screen.height / 2 / floorRatio / pixelsPerUnit;
			
			_camera.orthographicSize = expectedSize;
			_pixelLockedPPU = floorRatio * pixelsPerUnit; 
		}
		
		_winSize = new Vector2(Screen.width, Screen.height);	// See above hack fix
	} // End: ResizeCamToTargetSize

	public void Update()
	{
	    if (_camera && (_winSize.x != Screen.width || _winSize.y != Screen.height)) {
		    ResizeCamToTargetSize();
		}
		
		if(_camera && followTarget)
		{	
			var origPto = new Vector2(followTarget.transform.position.x, followTarget.transform.position.y);

			// Rounds to the nearest on-screen pixel, e.g. x 1.01 at 96 locked PPU gives 97/96.
			float x = Mathf.Round(_pixelLockedPPU * origPto.x);
			float y = Mathf.Round(_pixelLockedPPU * origPto.y);
			
			_camera.transform.position = new Vector3((x / _pixelLockedPPU), (y / _pixelLockedPPU), _camera.transform.position.z);
		}
	} // End: Update
}
