// Stand-in for UnityEngine.AudioClip (engine, not rebuilt): see README.md.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Length in seconds; settable because clips here carry no sample data.
        public float length { get; set; }
    }
}
