/*
 * Wraps the native MiiPlugin library for drawing Mii faces and turning them into Unity textures.
 * Each MiiFaceData allocates a native store-data buffer when constructed, which MiiBridge fills
 * from a post pointer or the main account and later passes to the renderer. StartRenderingMiiFace
 * sets that data and issues a render-thread plugin event. Once IsMiiFaceReady reports true,
 * ReadFaceTexture copies a 256x256 four-bytes-per-pixel image into a RenderedMiiFace, which
 * converts it into a vertically flipped Texture2D. Two lazily created singleton pools hand out
 * preset textures: 256x256 ARGB32 for faces and 320x120 RGBA32 for post images.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace WiiUPlugins
{
    public class MiiBridge : MonoBehaviour
    {
        [DllImport("MiiPlugin")]
        static extern int Mii_ReadFaceTexture(byte[] textureData);
   
        [DllImport("MiiPlugin")]
        static extern void Mii_Init();

        [DllImport("MiiPlugin")]
        static extern void Mii_Shutdown();

        [DllImport("MiiPlugin")]
        static extern bool Mii_IsReady();

        [DllImport("MiiPlugin")]
        static extern void Mii_SetMiiData(System.IntPtr miiData, int feeling);
        [DllImport("MiiPlugin")]
        static extern bool Mii_GetMainAccountMiiData(System.IntPtr fflStoreDataPtr, ref int errorCode);

        [DllImport("MiiPlugin")]
        static extern bool Mii_FillInFaceDataFromPostPtr(System.IntPtr fflStoreDataPtr, System.IntPtr postPtr);
        
        [DllImport("MiiPlugin")]
        static extern System.IntPtr Mii_AllocateFFLStoreData();


        public static void Init()
        {
            if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU)
            {
                Mii_Init();
            }
        }

        public static void Finalize_Lib()
        {
            Debug.Log("Finalizing MiiBridge");
            if (Platform.GetPlatform() == Platform.PlatformTypes.WIIU)
            {
                Mii_Shutdown();
            }
        }

        /// <summary>
        /// isValid is set from the native return value, so a failed fill marks the data invalid and
        /// callers then return it to the pool.
        /// </summary>
        public static void FillInFaceDataFromPostPtr(MiiFaceData faceData, System.IntPtr postPtr)
        {
            faceData.isValid = Mii_FillInFaceDataFromPostPtr(faceData.fflStoreDataPtr, postPtr);}

        public static System.IntPtr AllocateFFLStoreData()
        {
            return Mii_AllocateFFLStoreData();
        }

        public static void GetMainAccountMiiData(MiiFaceData faceData)
        {
            int errorCode = 0;
            // A nonzero errorCode is shown, but isValid depends only on the native return value.
            faceData.isValid = Mii_GetMainAccountMiiData(faceData.fflStoreDataPtr, ref errorCode);
            if (errorCode != 0)            
            {
                Utils.ViewError((uint)errorCode);
            }
        }
   
        public static void StartRenderingMiiFace(System.IntPtr miiData, int feeling)
        {
            Mii_SetMiiData(miiData, feeling);
            // GL.IssuePluginEvent sends event id 2 to the native plugin's render-thread callback,
            // which runs after the data set on the line above.
            GL.IssuePluginEvent(2);
        }

        public static bool IsMiiFaceReady()
        {
            return Mii_IsReady();
        }
        
        /// <summary>
        /// Every byte is set to 255 first, so any bytes the native read leaves untouched keep that
        /// value; the native return value is not checked.
        /// </summary>
        public static RenderedMiiFace ReadFaceTexture()
        {
            RenderedMiiFace texture = new RenderedMiiFace();
            texture.width = texture.height = 256;
            const int textureDataSize = 256 * 256 * 4;
            byte[] bytes = new byte[textureDataSize];
            for (int i = 0; i < textureDataSize; ++i)
            {
                bytes[i] = 255; //opaque white by default
            }
            texture.bytes = bytes;
            Mii_ReadFaceTexture(bytes);
            return texture;
        }
    }

    public class RenderedMiiFace
    {
        public byte[] bytes;
        public int width;
        public int height;
        public int id;

        /// <summary>
        /// Shared scratch array used by FillInTexture for 256x256 faces; faces of any other size
        /// get a fresh array.
        /// </summary>
        static Color[] s_colors = new Color[256 * 256];

        public Texture2D CreateTexture()
        {
            if(bytes == null)
            {
                Debug.LogWarning("Can't fill in face texture for non-rendered mii face");
                return null;
            }

            Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, true);
            FillInTexture(texture);                                               
            return texture;
        }

        public void FillInTexture(Texture2D texture)
        {
            if(bytes == null)
            {
                Debug.LogWarning("Can't fill in face texture for non-rendered mii face");
                return;
            }

            // A texture of the wrong size or format is resized to this face's size, ARGB32 with
            // mipmaps, before it is filled.
            if (texture.width != width || texture.height != height || texture.format != TextureFormat.ARGB32)
            {
                texture.Resize(width, height, TextureFormat.ARGB32, true);
                Debug.LogWarning("Filling in a face texture, have to resize, different w/h/format?");
            }
            texture.filterMode = FilterMode.Trilinear;
            texture.wrapMode = TextureWrapMode.Clamp;

            Color[] colors = s_colors;
            if (width != 256 || height !=256)
            {
                colors = new Color[width * height];
            }
            for (int i = 0; i < width; ++i)
            {
                for (int j = 0; j < height; ++j)
                {
                    // Flips vertically, because SetPixels starts at the bottom row: source row j
                    // is stored at row height - j - 1. For a 256x256 face, pixel i=3, j=0 reads
                    // bytes 12 to 15 and is stored at index 255*256+3 = 65283.
                    int colorIndex = (j * width + i) * 4;
                    int storeIndex = ((height - j - 1) * width + i);
                        
                    // Each source pixel is read as R, G, B, A and scaled from 0-255 to 0-1.
                    colors[storeIndex].r = (float)bytes[colorIndex] / 255.0f;
                    colors[storeIndex].g = (float)bytes[colorIndex + 1] / 255.0f;
                    colors[storeIndex].b = (float)bytes[colorIndex + 2] / 255.0f;
                    colors[storeIndex].a = (float)bytes[colorIndex + 3] / 255.0f;
                }
            }
            texture.SetPixels(colors);
            // Apply uploads the pixels and, since the textures here have mipmaps, rebuilds them.
            texture.Apply();
        }
    }


    public class MiiFaceData : ThreadSafePoolableObject
    {
        /// <summary>
        /// Static counter, incremented on each check-out, so every use of a pooled object gets a
        /// new uniqueID.
        /// </summary>
        static int s_uniqueID = 0;
        public bool isValid;
        public int uniqueID;
        public int feeling;
        public System.IntPtr fflStoreDataPtr = System.IntPtr.Zero;

        public MiiFaceData()
        {
            // Each instance allocates its native buffer once; later check-outs and check-ins reuse
            // it instead of allocating again.
            fflStoreDataPtr = MiiBridge.AllocateFFLStoreData();
        }        

        #region ThreadSafePoolable Interface
        /// <summary>
        /// Clearing isValid on check-in makes Mii.Update skip any queued reference to this object.
        /// </summary>
        void ThreadSafePoolableObject.CheckIn()
        {
            isValid = false;
        }

        /// <summary>
        /// Each check-out starts invalid until a native fill succeeds, and takes the next uniqueID.
        /// </summary>
        void ThreadSafePoolableObject.CheckOut()
        {
            isValid = false;
            uniqueID = s_uniqueID++;
        }
        #endregion

    }

    public class MiiFaceTexturePool : BasePool<Texture2D>
    {
        MiiFaceTexturePool()
        {

        }

        public static MiiFaceTexturePool s_instance = null;

        /// <summary>
        /// Created on the first call and shared on every later call.
        /// </summary>
        public static MiiFaceTexturePool Instance()
        {
            if(s_instance == null)
            {
                s_instance = new MiiFaceTexturePool();
            }
            return s_instance;
        }

        /// <summary>
        /// Pooled face textures need no reset on check-out or check-in; FillInTexture overwrites
        /// every pixel.
        /// </summary>
        protected override void CheckOutImpl(Texture2D objectToCheckOut)
        {

        }

        protected override void CheckInImpl(Texture2D objectToCheckIn)
        {

        }

        /// <summary>
        /// Matches the 256x256 ARGB32 layout FillInTexture expects, so filling a pooled texture
        /// never triggers a resize.
        /// </summary>
        protected override Texture2D Create(string s)
        {
            Texture2D tex = new Texture2D(256,256, TextureFormat.ARGB32, true);
            tex.wrapMode = TextureWrapMode.Clamp;
            tex.filterMode = FilterMode.Trilinear;
            return tex;
        }                        
    }

    public class PostImageTexturePool : BasePool<Texture2D>
    {
        PostImageTexturePool()
        {

        }

        public static PostImageTexturePool s_instance = null;

        public static PostImageTexturePool Instance()
        {
            if (s_instance == null)
            {
                s_instance = new PostImageTexturePool();
            }
            return s_instance;
        }

        protected override void CheckOutImpl(Texture2D objectToCheckOut)
        {

        }

        protected override void CheckInImpl(Texture2D objectToCheckIn)
        {

        }

        protected override Texture2D Create(string s)
        {
            Texture2D tex = new Texture2D(320, 120, TextureFormat.RGBA32, true);
            tex.wrapMode = TextureWrapMode.Clamp;
            tex.filterMode = FilterMode.Trilinear;
            return tex;
        }                    
    }
}
