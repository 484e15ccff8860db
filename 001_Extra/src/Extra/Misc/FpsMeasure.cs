/*
 * Counts frames in one-second windows of Time.time and stores the last window's count in fps. The
 * value stays 0 until the first second has passed.
 */
using UnityEngine;

namespace Extra.Misc
{
    public class FpsMeasure : MonoBehaviour
    {
        public int fps = 0;
        private int frameCount = 0;
        private float nextTime = 0f;
        void Start()
        {
            nextTime = Time.time + 1f;
        }
        void Update()
        {
            frameCount++;
            if (Time.time >= nextTime)
            {
                fps = frameCount;
                frameCount = 0;
                nextTime += 1f;
            }
        }
    }
}
