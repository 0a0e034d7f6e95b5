using UnityEngine;

/// <summary>
/// Renders the main camera without the Animal layer, downsamples to quarter size and blurs it. The
/// result is shown as a sprite on this object's UI Image.
/// </summary>
public class GaussianBlurWithShader : MonoBehaviour {

	public Shader blurShader;
	public Shader additiveOverlayShader;
	RenderTexture rt;
	RenderTexture destination;
	Texture2D resultTexture;
	Material blurMaterial;
	Material overlayMaterial ;
	Camera screenshotCamera;
	Sprite blurred;
	int rtW;
	int rtH;

	[HideInInspector]
	float blurSpread = 0.6f;
	[HideInInspector]
	int blurIterations = 5;
    
	void FourTapCone (RenderTexture source, RenderTexture dest, int iteration)
	{
		// The tap offset widens each pass. With blurSpread 0.6 and 5 iterations it runs 0.5, 1.1,
		// 1.7, 2.3, 2.9.
		float off = 0.5f + iteration*blurSpread;
		Graphics.BlitMultiTap (source, dest, blurMaterial,
		                       new Vector2(-off, off),
		                       new Vector2(off, off),
		                       new Vector2(off, -off),
		                       new Vector2(-off, -off)
		                       );
	}
	
	// Downsamples the texture to a quarter resolution.
	void DownSample4x (RenderTexture source, RenderTexture dest)
	{
		float off = 1.0f;
		Graphics.BlitMultiTap (source, dest, blurMaterial,
		                       new Vector2(-off, -off),
		                       new Vector2(-off,  off),
		                       new Vector2( off,  off),
		                       new Vector2( off, -off)
		                       );
	}

	/// <summary>
	/// Any false result ends GaussianBlur early, before the camera is touched.
	/// </summary>
	bool CheckResources ()
	{
		if (!SystemInfo.supportsImageEffects)
		{
			DebugUtils.Log ("Device does not support Image Effects!");
			return false;
		}
        
		if (blurShader == null)
		{
			DebugUtils.Log ("Cant find blur shader");
			return false;
		}
		if (additiveOverlayShader == null)
		{
			DebugUtils.Log ("Cant find overlay shader");
			return false;
		}
        
		// Made once and kept for later blurs.
		if (blurMaterial == null)
			blurMaterial = new Material (blurShader);
		blurMaterial.hideFlags = HideFlags.DontSave;
		if (!blurMaterial.shader.isSupported)
		{
			DebugUtils.Log ("Blur shader can't run on this device...");
			return false;
		}
		if (overlayMaterial == null)
			overlayMaterial = new Material (additiveOverlayShader);
		overlayMaterial.hideFlags = HideFlags.DontSave;
		if (!overlayMaterial.shader.isSupported)
		{
			DebugUtils.Log ("Overlay shader can't run on this device...");
			return false;
		}
		return true;
	}

	// Use this for initialization
	void Start () {
		screenshotCamera = Camera.main;
		// Sizes are fixed at Start from the screen size at that moment. Integer division drops
		// remainders: 1078 / 4 = 269.
		rtW = Screen.width/4;
		rtH = Screen.height/4;
		destination = new RenderTexture (rtW, rtH, 0);
		rt = new RenderTexture (Screen.width, Screen.height, 0);
		// Same size as destination, so the ReadPixels rect covers it exactly.
		resultTexture = new Texture2D (Screen.width/4, Screen.height/4, TextureFormat.RGB24, false);
	}


	//The result going to resultTexture
	void GaussianBlur (RenderTexture source, Texture2D target)
	{
		//source will contain new screenshot
		if (!CheckResources ())
		{
			return;
		}
     
        //leave the Animal layer out of the screenshot
		int mask = screenshotCamera.cullingMask;
		// Clears only the Animal layer bit. The full mask is restored after the read.
		screenshotCamera.cullingMask = mask & ~(1 << LayerMask.NameToLayer("Animal"));
        
        // Rendering into a texture leaves the visible screen untouched.
        screenshotCamera.targetTexture = source;
        screenshotCamera.Render ();

        
        //needed for Graphics.Blit, i think you can cut it... Blit (src, dest) = active
        RenderTexture.active = screenshotCamera.targetTexture;
        
		//resize screenshot
		RenderTexture buffer = RenderTexture.GetTemporary (rtW, rtH, 0);
		// Quarter-resolution copy, so the blur passes work on 1/16 of the pixels.
		DownSample4x (source, buffer);

		//Gaussian
		for(int i=0; i<blurIterations; i++)
		{
			// Each pass writes into a fresh temporary and releases the old one, so only one
			// blurred buffer is held between passes.
			RenderTexture buffer2 = RenderTexture.GetTemporary (rtW, rtH, 0);
			FourTapCone( buffer, buffer2, i );
			RenderTexture.ReleaseTemporary( buffer );
			buffer = buffer2;
		}
		destination.DiscardContents (true, true);
        Graphics.Blit(buffer, destination);
        RenderTexture.ReleaseTemporary (buffer);
      
        //needed for ReadPixels
        RenderTexture.active = destination;

		//result to target
		target.ReadPixels (new Rect (0, 0, rtW, rtH), 0, 0);
		target.Apply ();

        //Dispose of temporary stuff
        screenshotCamera.targetTexture = null;
        // Restores the camera's target and mask so normal rendering to the screen resumes.
        screenshotCamera.cullingMask = mask;
        RenderTexture.active = null;
	}

	public void PerformBlur ()
	{
		GaussianBlur (rt, resultTexture);
		// Sprite covers the whole texture with a bottom-left pivot. A new sprite is created on
		// every call, and the previous one is destroyed.
		Destroy (blurred);
		blurred = Sprite.Create(resultTexture, 
		                               new Rect(Vector2.zero, 
		         							new Vector2(resultTexture.width, 
			            							resultTexture.height) ), 
		        						   Vector2.zero);
		GetComponent<UnityEngine.UI.Image>().sprite = blurred;
	}
}
