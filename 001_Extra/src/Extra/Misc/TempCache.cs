/*
 * Stores byte files in Unity's temporary cache folder, named by the hex MD5 of the given name plus
 * a stamp extension, such as "<md5>.temp". Contents are XORed with the MD5 of the same name on
 * write and on read, so both must use the same name. WriteFile first deletes every file with that
 * hash prefix, so each name has one stamp after a write. ExistsFile, ReadFile and DeleteFile look
 * at one stamp only. One shared MD5 instance is created on first use.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System;

namespace Extra.Misc
{
    public class TempCache
    {
        public static string tempPath { get { return Application.temporaryCachePath; } }
        /// <summary>
        /// Created on the first call to Md5Name and reused for every later hash.
        /// </summary>
        static MD5 md5 = null;
        const string DefaultStamp = "temp";

        public static string FullPath(string _filename, string _stamp = DefaultStamp)
        {
            return PathMd5Stamp(Md5Name(_filename), _stamp);
        }

        public static bool ExistsFile(string _filename, string _stamp = DefaultStamp)
        {
            return File.Exists(PathMd5Stamp(Md5Name(_filename), _stamp));
        }

        public static byte[] ReadFile(string _filename, string _stamp = DefaultStamp)
        {
            var md5Name = Md5Name(_filename);
            var fullPath = PathMd5Stamp(md5Name, _stamp);
            // ReadFile returns null when no file exists for this stamp. A file stored under
            // another stamp is not found.
            if (File.Exists(fullPath))
            {
                return Decrypt(File.ReadAllBytes(fullPath), _filename);
            }
            return null;
        }

        public static void WriteFile(string _filename, byte[] _bytes, string _stamp = DefaultStamp)
        {
            var md5Name = Md5Name(_filename);
            // Removing every "<md5>.*" file also clears copies under other stamps. For example,
            // writing with stamp "v2" deletes an older "<md5>.temp".
            var deletes = Directory.GetFiles(tempPath, md5Name + ".*");
            foreach (var del in deletes)
            {
                File.Delete(del);
            }
            var fullPath = PathMd5Stamp(md5Name, _stamp);
            File.WriteAllBytes(fullPath, Encrypt(_bytes, _filename));
        }

        public static void DeleteFile(string _filename, string _stamp = DefaultStamp)
        {
            var md5Name = Md5Name(_filename);
            var fullPath = PathMd5Stamp(md5Name, _stamp);
            if (File.Exists(fullPath))
            {
                File.Delete(fullPath);
            }
        }

        public static void CleanFile(string _filename)
        {
            var md5Name = Md5Name(_filename);
            var deletes = Directory.GetFiles(tempPath, md5Name + ".*");
            foreach (var del in deletes)
            {
                File.Delete(del);
            }
        }

        public static void CleanAllFiles()
        {
            // Deletes every file directly in the temp cache folder, including files this class did
            // not write. Subfolders are left alone.
            var deletes = Directory.GetFiles(tempPath, "*.*");
            foreach (var del in deletes)
            {
                File.Delete(del);
            }
        }

        private static string Md5Name(string _filename)
        {
            if (md5 == null)
            {
                md5 = MD5.Create();
            }
            // ASCII encoding replaces non-ASCII characters with '?' before hashing.
            byte[] hash = md5.ComputeHash(Encoding.ASCII.GetBytes(_filename));
            string ret = string.Empty;
            for (int i = 0; i < hash.Length; ++i)
            {
                // Each of the 16 hash bytes becomes two lowercase hex digits, so the name is
                // always 32 characters long. For example, byte 10 gives "0a".
                ret += hash[i].ToString("x2");
            }
            return ret;
        }

        private static string PathMd5Stamp(string _md5name, string _stamp)
        {
            return tempPath + "/" + _md5name + "." + _stamp;
        }

        private static Byte[] Encrypt(byte[] _byte, string _key)
        {
            // Relies on md5 created by Md5Name, which callers always run first; XOR with the
            // 16-byte key works on a copy and reverses itself.
            var keyByte = md5.ComputeHash(Encoding.ASCII.GetBytes(_key));
            _byte = (byte[])_byte.Clone();
            for (int i = 0; i < _byte.Length; ++i)
                _byte[i] ^= keyByte[i % keyByte.Length];
            return _byte;
        }

        private static Byte[] Decrypt(byte[] _byte, string _key)
        {
            // This XORs in place on the array it is given. ReadFile passes a fresh array from
            // ReadAllBytes. Byte i uses key byte i % 16, so byte 17 uses key byte 1.
            var keyByte = md5.ComputeHash(Encoding.ASCII.GetBytes(_key));
            for (int i = 0; i < _byte.Length; ++i)
                _byte[i] ^= keyByte[i % keyByte.Length];
            return _byte;
        }
    }
}
