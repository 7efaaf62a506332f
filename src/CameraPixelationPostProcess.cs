/*
 * Pixelates the camera image: each rendered frame sends intensity to the shader's
 * _PixelationStrength and blits source to destination through a material that Awake builds and
 * OnDestroy destroys.
 */
using UnityEngine;

public class CameraPixelationPostProcess : MonoBehaviour {
    public float intensity = 100;
    Material material;
    public Shader shader;

    static readonly int s_PixelationStrength = Shader.PropertyToID("_PixelationStrength");

    void Awake() {
        material = new Material(shader);
    }

    void OnDestroy() {
        Destroy(material);
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        material.SetFloat(s_PixelationStrength, intensity);
        Graphics.Blit(source, destination, material);
    }
}
