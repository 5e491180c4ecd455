/*
 * Helpers for loading Scaleform SWF movies. LoadFileToMemory reads a file's bytes, through WWW
 * inside an Android jar and from the Scaleform content path otherwise. CreateSwf uses it for
 * byte-stream loads, fills the creation parameters and builds a movie of type T.
 */
using UnityEngine;
using System;
using System.IO;
using Scaleform;
using AnimationOrTween;
using System.Runtime.InteropServices; // Marshaling stuffs

public class Util
{
    public Util()
    {
    }

    /// <summary>
    /// Reads a file into memory optimized to avoid GC re-allocation
    /// Should be slightly faster as it doesn't allocate or reiterate memory as many times
    /// </summary>
    public static byte[] LoadFileToMemory(string filename)
    {
        string filePath = Path.Combine(Application.streamingAssetsPath, filename);
        if (filePath.Contains("jar:file://"))
        {
            // Android only - use WWW to read file.
            WWW reader = new WWW(filePath);
            // Blocks the calling thread until the read completes.
            while (!reader.isDone) { }
            return reader.bytes;
        }

        byte[] retval = null;
        // Off Android, the file comes from the Scaleform content path rather than the combined
        // streaming path.
        filePath = SFManager.GetScaleformContentPath() + filename;
        try
        {
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                using (BinaryReader br = new BinaryReader(fs))
                {
                    // The length is cast to int, so the whole file is read in one call.
                    retval = br.ReadBytes((int)fs.Length);
                }
            }
            return retval;
        }
        catch (Exception ex)
        {
            // Any I/O failure is logged and becomes a null return.
            Debug.Log(string.Format("Loading file failed with message = '{0}'", ex.Message));
        }
        return null;
    }

    //-------------------------------------------------
    public static T CreateSwf<T>(string swfName, bool fromByteStream, Color32 backgroundColor, RenderTexture renderTarget = null, ScaleModeType scaleModeType = ScaleModeType.SM_ShowAll, string movieName = null)
    {
        // With no SFCamera, default(T) is returned, which is null for class types.
        SFCamera sfCamera = UnityEngine.Object.FindObjectOfType(typeof(SFCamera)) as SFCamera;
        if (sfCamera == null)
            return default(T);

        int s_renderStage = 1;

        // Change the values below to modify
        bool s_loadInMipMap = false;
        bool s_RTT = false;
        bool s_autoCalcLoc = true;

        // Do not touch the values below
        int startX = 0;
        int startY = 0;
        int width = 0;
        int height = 0;
        int byteCount = 0;
        IntPtr byteArray = IntPtr.Zero;
        byte[] swfBytes = null; // avoid GC
        // A render target sets the rectangle to its own size at 0,0 and turns on
        // render-to-texture, so automatic placement is turned off.
        if (renderTarget != null)
        {
            startX = 0;
            startY = 0;
            width = renderTarget.width;
            height = renderTarget.height;
            s_RTT = true;
            s_autoCalcLoc = false;
        }
        else
        {
            SFCamera.GetViewport(ref startX, ref startY, ref width, ref height);
        }

        // Stays false only when a byte-stream load yields no bytes.
        bool loadFromStreamslave = false; // ensure that swf is created
        if (fromByteStream)
        {
            swfBytes = LoadFileToMemory(swfName);
            if (swfBytes != null && swfBytes.Length > 0)
            {
                loadFromStreamslave = true;
                byteCount = swfBytes.Length;
                byteArray = new IntPtr(); // set to zero's
                // Unmanaged copy of the bytes; a 1,000-byte file gives byteCount 1000.
                byteArray = Marshal.AllocCoTaskMem(byteCount);
                Marshal.Copy(swfBytes, 0, byteArray, byteCount);
            }
            else
            {
                Debug.Log("Unable to load swf from memory!");
            }
        }
        else
        {
            loadFromStreamslave = true;
        }

        string szFile = SFManager.GetScaleformContentPath() + swfName;

        // Stuff parameters
        SFMovieCreationParams param = new SFMovieCreationParams
                (
                    szFile,
                    s_renderStage,
                    startX,
                    startY,
                    width,
                    height,
                    byteArray,
                    byteCount,
                    s_loadInMipMap,
                    renderTarget,
                    backgroundColor,
                    s_RTT,
                    scaleModeType,
                    s_autoCalcLoc
                );
        if (movieName != null)
            param.MovieName = movieName;

        if (loadFromStreamslave)
        {
            // T needs a public constructor taking (SFCamera, SFManager, SFMovieCreationParams), or
            // Activator throws.
            return (T)Activator.CreateInstance(typeof(T), new object[] { sfCamera, sfCamera.GetSFManager(), param });
        }
        else
        {
            Debug.Log(string.Format("Unable to load swf named: {0}", swfName));
        }
        return default(T);
    }

}
