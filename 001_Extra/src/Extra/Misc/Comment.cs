/*
 * Holds a heading and a comment text on a GameObject.
 */
using System;
using UnityEngine;

namespace Extra.Misc
{
    public class Comment : MonoBehaviour
    {
        public String heading = String.Empty;
        public String comment = String.Empty;
    }
}
