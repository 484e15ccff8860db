/*
 * Holds a signature string and a list of tag strings on a GameObject.
 */
using System;
using UnityEngine;

namespace Extra.Misc
{
    public class Signature : MonoBehaviour
    {
        public String signature = String.Empty;
        public String[] tags = new String[] { };
    }
}
