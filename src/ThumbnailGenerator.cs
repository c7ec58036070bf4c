using UnityEngine;

public static class ThumbnailGenerator
{
    public static void RegenerateThumbnail(GameObject rootObjectToCapture, int width, int height, Vector3 offsetToRenderAt, ref Texture2D thumbnailTexutre)
    {
        rootObjectToCapture.transform.position += offsetToRenderAt;
        
        var  prevActiveRenderTexture    = default(RenderTexture);
        var  renderTexture              = new RenderTexture(width, height, 24);
        renderTexture.name              = "BagObjectThumbnail";
        
        //
        // create a camera and attach it to a hidden game object.
        // assign it various image-capture settings to control how the rendered image appears.
        //
        var cameraObject = new GameObject("ThumbnailCamera");
        var camera     = (Camera)cameraObject.AddComponent(typeof(Camera));
        camera.cullingMask       = 1 << 0;
        camera.targetTexture     = renderTexture;
        
        //
        // save the currently active render texture for later, then overwrite it with your custom target texture.
        //
        prevActiveRenderTexture         = RenderTexture.active;
        RenderTexture.active            = renderTexture;
        
        //
        // position the camera so it 'focuses' on a pre-determined point in space.
        //
        FocusOnGameObject(camera, rootObjectToCapture);
        //
        // manually invoke the camera render to a texture
        //
        camera.Render();
        //
        // create a 2d texture from the active render texture.
        //
        if(thumbnailTexutre != null)
            UnityEngine.Object.DestroyImmediate(thumbnailTexutre);
        
        thumbnailTexutre = new Texture2D(width, height, TextureFormat.RGB24, false /*do not generate mipmaps*/);
        thumbnailTexutre.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        thumbnailTexutre.Apply();
        
        RenderTexture.active    = prevActiveRenderTexture;
        prevActiveRenderTexture = null;
        //
        // clean up
        //
        UnityEngine.Object.DestroyImmediate(cameraObject);
        UnityEngine.Object.DestroyImmediate(renderTexture);
        
        rootObjectToCapture.transform.position -= offsetToRenderAt;
    }
    
    private static void FocusOnGameObject(Camera cam, GameObject go)
    {
        var bounds              = CalculateBounds(go);
        var largestBoundsAxis   = Mathf.Max(bounds.size.x, Mathf.Max(bounds.size.y, bounds.size.z));
        var distanceFromObject  = largestBoundsAxis / Mathf.Sin(cam.fieldOfView * Mathf.Deg2Rad * 0.5f);
        
        // define the axis to view the object along.
        var viewAxis            = new Vector3(-0.075f, 0.1f, -0.125f);
        // normalize to a vector of length 1
        // NOTE: this step is required to ensure objects maintain their apparent size
        // when reframed on a different object.
        viewAxis.Normalize();
        // define the offset from camera to the focussing point.
        var transitionAlpha     = 0.65f;
        var distanceOfViewAxis  = viewAxis * (distanceFromObject * transitionAlpha) + bounds.center;
        
        // also ensure the camera is pointing at the target.
        cam.transform.position  = distanceOfViewAxis;
        cam.transform.LookAt(bounds.center);
    }
    
    private static Bounds CalculateBounds(GameObject go)
    {
        var bounds = new Bounds(Vector3.zero, Vector3.zero);
        var foundFirstRenderer = false;
        
        foreach (var renderer in go.GetComponentsInChildren<Renderer>(true))
        {
            if (!foundFirstRenderer)
            {
                foundFirstRenderer = true;
                bounds = new Bounds(renderer.transform.position, Vector3.zero);
            }
            
            bounds.Encapsulate(renderer.bounds);
        }
        
        return bounds;
    }
}
