/*
 * On F8, renders the camera's surroundings into a cubemap and saves it as a horizontal strip PNG
 * under Assets/Textures, named by fileName or "cube". The strip holds six square faces side by
 * side in the order -X, +X, +Y, -Y, -Z, +Z. Each face's pixel array is reordered before placement
 * so that it reads correctly in the strip.
 */
using System.IO;
using System.Linq;
using UnityEngine;

public class CubemapCapturer : MonoBehaviour {

    public Camera camera;

    public int resolution;

    public string fileName = string.Empty;

    private void Awake()
    {
        // A resolution of 0 becomes 1024; it sets each face's edge, and the strip is six times
        // that wide.
        if(resolution == 0) resolution = 1024;
        if (camera) return;
        if((camera = GetComponent<Camera>()) == null)
        {
            camera = FindObjectOfType<Camera>();
        }
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.F8))
        {
            Capture();
        }
    }

    /// <summary>
    /// Flips each row of a row-major pixel array left to right: index i in row i/width, column
    /// i%width moves to column width-1-column. Example: width 4, i=5 (row 1, column 1) goes to
    /// 4-1-1+4=6.
    /// </summary>
    private T[] mirror<T>(T[] values, int width)
    {
        T[] response = new T[values.Length];
        for(int i = 0; i < values.Length; i++)
        {
            int newPos = width - 1 - i % width + width * (i / width);
            if (newPos < 0) Debug.Log(newPos);
            if (newPos >= values.Length) Debug.Log(newPos);
            response[newPos] = values[i];
        }
        return response;
    }

    public void Capture()
    {
        Cubemap c = new Cubemap(resolution, TextureFormat.RGB24, false);
        camera.RenderToCubemap(c);
        string name = (fileName != string.Empty) ? fileName : "cube";

        string path = Path.Combine("Assets", "Textures", name + ".png");

        Texture2D texture = new Texture2D(6 * resolution, resolution, TextureFormat.RGB24, false);
        // Reversing flips a face both ways and mirror undoes the horizontal part, so side faces
        // end up flipped top to bottom only.
        texture.SetPixels(0, 0, resolution, resolution, mirror(c.GetPixels(CubemapFace.NegativeX).Reverse().ToArray(), resolution));

        texture.SetPixels(resolution, 0, resolution, resolution, mirror(c.GetPixels(CubemapFace.PositiveX).Reverse().ToArray(), resolution));

        // The top and bottom faces are only mirrored left to right.
        texture.SetPixels(2 * resolution, 0, resolution, resolution, mirror(c.GetPixels(CubemapFace.PositiveY), resolution));

        texture.SetPixels(3 * resolution, 0, resolution, resolution, mirror(c.GetPixels(CubemapFace.NegativeY), resolution));

        texture.SetPixels(4 * resolution, 0, resolution, resolution, mirror(c.GetPixels(CubemapFace.NegativeZ).Reverse().ToArray(), resolution));

        texture.SetPixels(5 * resolution, 0, resolution, resolution, mirror(c.GetPixels(CubemapFace.PositiveZ).Reverse().ToArray(), resolution));
        

        // The path is relative to the working directory; Assets/Textures is created when missing.
        if (!Directory.Exists(Path.GetDirectoryName(path)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
        }
        File.WriteAllBytes(path, texture.EncodeToPNG());
        // Both temporary textures are destroyed once the PNG is written.
        Destroy(c);
        Destroy(texture);

        
    }
}
