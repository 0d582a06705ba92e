/*
 * Blits each rendered frame through the material, setting its _Blend property from blend first,
 * including in edit mode.
 */
using UnityEngine;
[ExecuteInEditMode]
public class FadeScene : MonoBehaviour
{
    public Material material;
    public float blend;
    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        material.SetFloat("_Blend", blend);
        Graphics.Blit(src, dest, material);
    }
}
