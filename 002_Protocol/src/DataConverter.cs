/*
 * Converts byte arrays with AES encryption and decryption, LZF and LZ4 compression, hex strings
 * and MD5 digests. The string overloads turn hex keys and IVs into bytes with f_HexToByte before
 * reaching the byte-array AES methods. A null or empty IV string becomes a null IV, which switches
 * AES to ECB mode. The decompressors that lack a stored length double their output buffer until
 * the data fits, giving up at 256 times the input size. The "_ForBradelinServer" pair writes and
 * reads a four-byte little-endian length ahead of the LZ4 data.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

using LZ4;

public class DataConverter
{
    //--------------------------------------------------  
    /// <summary>  
    /// AES暗号化/復号化  
    /// </summary>  
    //--------------------------------------------------  

    /// <summary>  
    /// OriginalデータをAESにて暗号化して返します。<para/>  
    /// _keyには128bitを指定してください。
    /// _pos,_sizeは元データの位置とサイズ（バイト単位）を指定して下さい。
    /// </summary>  
    /// <param name="_original">未暗号文</param>  
    /// <param name="_key">暗号化キー 128bit</param>  
    static public byte[] f_EncodeAesFromMemory(byte[] _original, int _pos, int _size, byte[] _key, byte[] _iv = null)
    {
        // Ciphertext accumulates in memoryStream. Only the window of _original from _pos, _size
        // bytes long, is read as plaintext.
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (MemoryStream encStream = new MemoryStream(_original, _pos, _size))
            {
                using (AesManaged aes = new AesManaged())
                {
                    // 暗号化用オブジェクト生成  
                    ICryptoTransform encryptor = null;

                    // With an IV, AesManaged keeps its default CBC mode and uses the given key and
                    // IV.
                    if(_iv != null)
                    {
                        encryptor = aes.CreateEncryptor(_key, _iv);
                    }
                    else
                    {
                        // Without an IV, ECB mode is used, and each 16-byte block is encrypted on
                        // its own.
                        aes.Key = _key;
                        aes.Mode = CipherMode.ECB;

                        encryptor = aes.CreateEncryptor();
                    }

                    // ストリーム生成  
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        // 暗号文を付与  
                        byte[] buffer = new byte[_size];
                        // The buffer is _size bytes, so the loop normally copies the whole window
                        // in one pass.
                        int readBytes = 0;

                        while((readBytes = encStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            cryptoStream.Write(buffer, 0, readBytes);
                        }

                        // 出力  
                        cryptoStream.FlushFinalBlock();
                    }

                    // ToArray still works after disposing the CryptoStream has closed
                    // memoryStream.
                    return memoryStream.ToArray();
                }
            }
        }
    }


    static public byte[] f_EncodeAesFromMemory(byte[] _original, string _key, string _iv = null)
    {
        return f_EncodeAesFromMemory(_original, 0, _original.Length, _key, _iv);
    }

    static public byte[] f_EncodeAesFromMemory(byte[] _original, byte[] _key, byte[] _iv = null)
    {
        return f_EncodeAesFromMemory(_original, 0, _original.Length, _key, _iv);
    }

    static public byte[] f_EncodeAesFromMemory(byte[] _original, int _pos, int _size, string _key, string _iv = null)
    {
        // A null or empty _iv yields a null IV, so the call ends up in ECB mode.
        byte[] key = f_HexToByte(_key);
        byte[] iv = f_HexToByte(_iv);

        return f_EncodeAesFromMemory(_original, _pos, _size, key, iv);
    }


    /// <summary>  
    /// Cipherデータを_keyを使って復号化して返します。  
    /// _keyには128bitを指定してください。  
    /// </summary>  
    /// <param name="_cipher">暗号化された文字列</param>  
    /// <param name="_key">キー</param>  
    static public byte[] f_DecodeAesFromMemory(byte[] _cipher, byte[] _key, byte[] _iv = null)
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (MemoryStream decStream = new MemoryStream(_cipher, 0, _cipher.Length))
            {
                // AES  
                using (AesManaged aes = new AesManaged())
                {
                    // 複号化用オブジェクト生成  
                    ICryptoTransform decryptor = null;

                    // The mode choice mirrors encryption. Data encrypted without an IV must also
                    // be decrypted without one to round-trip.
                    if(_iv != null)
                    {
                        decryptor = aes.CreateDecryptor(_key, _iv);
                    }
                    else
                    {
                        aes.Key = _key;
                        aes.Mode = CipherMode.ECB;

                        decryptor = aes.CreateDecryptor();
                    }

                    // ストリーム生成  
                    using (CryptoStream cryptStream = new CryptoStream(decStream, decryptor, CryptoStreamMode.Read))
                    {
                        // 複合  
                        byte[] buffer = new byte[_cipher.Length];
                        // Plaintext is never longer than the ciphertext, so a buffer of
                        // _cipher.Length bytes is enough for each read; the decryptor strips the
                        // padding.
                        int readBytes = 0;

                        while((readBytes = cryptStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            memoryStream.Write(buffer, 0, readBytes);
                        }
                    }

                    return memoryStream.ToArray();
                }
            }
        }
    }

    static public byte[] f_DecodeAesFromMemory(byte[] _cipher, string _key, string _iv = null)
    {
        byte[] key = f_HexToByte(_key);
        byte[] iv = f_HexToByte(_iv);

        return f_DecodeAesFromMemory(_cipher, key, iv);
    }

    static public byte[] f_CompressLzfFromMemory(byte[] _original)
    {
        Debug.Log("Compress From(" + _original.Length + ")[" + DataConverter.f_ByteToHex(_original) + "]");

        Lzf.LZF codec = new Lzf.LZF();
        // The output buffer starts at twice the input plus 256 bytes. The loop below treats a
        // return of 0 as a buffer that was too small and retries with double the size.
        int buffer_size = (_original.Length * 2) + 256 ;
        byte[] buffer = new System.Byte[ buffer_size ] ;

        int byte_size = codec.Compress(_original, _original.Length, buffer, buffer.Length);

        // バッファが足りなかったことを考慮して、足りるまで繰り返し
        while(byte_size == 0)
        {
            buffer_size *= 2;
            buffer = new System.Byte[ buffer_size ];
            byte_size = codec.Compress(_original, _original.Length, buffer, buffer.Length);
        }

        byte[] result = new byte[ byte_size ] ;

        System.Buffer.BlockCopy( buffer, 0, result, 0, byte_size ) ;

        Debug.Log("Compress To(" + result.Length + ")[" + DataConverter.f_ByteToHex(result) + "]");

        return result ;
    }


    static public byte[] f_DecompressLzfFromMemory(byte[] _original)
    {
        Debug.Log("Decompress From(" + _original.Length + ")[" + DataConverter.f_ByteToHex(_original) + "]");

        Lzf.LZF codec = new Lzf.LZF();
        int buffer_size = _original.Length * 2;
        byte[] buffer = new System.Byte[ buffer_size ] ;

        int byte_size = codec.Decompress(_original, _original.Length, buffer, buffer.Length);

        // バッファが足りなかったことを考慮して、足りるまで繰り返し
        while(byte_size == 0)
        {
            // The casts to long keep the product from overflowing int. Example: a 100-byte input
            // tries 200, 400 and so on up to 25600 bytes; if that size also fails, the method
            // throws.
            if((long)buffer_size >= (long)_original.Length * 256)
            {
                throw new ArgumentException("LZF data is corrupted.");
            }
            buffer_size *= 2;
            buffer = new System.Byte[ buffer_size ];
            byte_size = codec.Decompress(_original, _original.Length, buffer, buffer.Length);
        }

        // Only the bytes actually produced are copied out of the oversized buffer.
        byte[] result = new byte[ byte_size ] ;

        System.Buffer.BlockCopy( buffer, 0, result, 0, byte_size ) ;

        Debug.Log("Decompress To(" + result.Length + ")[" + DataConverter.f_ByteToHex(result) + "]");

        return result ;
    }

    static public byte[] f_CompressLz4FromMemory(byte[] _original)
	{
        byte[] ret = LZ4.LZ4Codec.Encode(_original, 0, _original.Length);

        return ret;
    }

    static public byte[] f_DecompressLz4FromMemory(byte[] _original)
    {
        // The buffer starts at twice the input. Here a buffer that is too small shows up as an
        // exception from Decode, and ret_size starts at -1 so that the loop runs at least once.
        int original_size = _original.Length*2;
        byte[] original_byte = new byte[original_size];

        int ret_size = -1;
        while(ret_size < 0)
        {
            try
            {
                ret_size = LZ4.LZ4Codec.Decode(_original, 0, _original.Length, original_byte, 0, original_size, false);
            }
            catch (System.Exception e)
            {
                // Once the buffer reaches 256 times the input, the original exception is rethrown.
                // Below that, the method logs a warning and retries with double the size.
                if((long)original_size >= (long)_original.Length * 256)
                {
                    throw;
                }
                Debug.LogWarning("size error. retry. size[" + original_size + "](" + e + ")");

                original_size *= 2;
                original_byte = new byte[original_size];
            }
        }

        byte[] ret = new byte[ret_size];
        System.Buffer.BlockCopy( original_byte, 0, ret, 0, ret_size ) ;

        return ret;
    }

    static public byte[] f_CompressLz4FromMemory_ForBradelinServer(byte[] _original)
    {
        byte[] ret = LZ4.LZ4Codec.Encode(_original, 0, _original.Length);

        // Output layout: bytes 0 to 3 hold the uncompressed length, least significant byte first,
        // followed by the LZ4 block. Example: a 300-byte input gives the header 2C 01 00 00.
        byte[] header = new byte[ret.Length+4];

        uint data_length = (uint)_original.Length;
        header[0] = (byte)(data_length);
        header[1] = (byte)(data_length >> 8);
        header[2] = (byte)(data_length >> 16);
        header[3] = (byte)(data_length >> 24);

        System.Buffer.BlockCopy( ret, 0, header, 4, ret.Length ) ;

        return header;
    }

    static public byte[] f_DecompressLz4FromMemory_ForBradelinServer(byte[] _original)
    {
        // The little-endian length is reassembled from the first four bytes. Decode gets the exact
        // output size, so no retry loop is needed.
        uint data_length = 
            ((uint)_original[0])|
            ((uint)(_original[1]<<8))|
            ((uint)(_original[2]<<16))|
            ((uint)(_original[3]<<24))
            ;

        byte[] ret = LZ4.LZ4Codec.Decode(_original, 4, _original.Length - 4, (int)data_length);

        return ret;
    }
    static public byte[] f_CompressLz4FromMemoryWrap(byte[] _original)
    {
        byte[] ret = LZ4.LZ4Codec.Wrap(_original, 0, Int32.MaxValue);

        return ret;
    }

    static public byte[] f_DecompressLz4FromMemoryUnwrap(byte[] _original)
    {
        byte[] ret = LZ4.LZ4Codec.Unwrap(_original, 0);

        return ret;
    }

    static public string f_ByteToHex(byte[] _bytes, bool _lower = true)
    {
        if(_lower)
        {
            // BitConverter gives text like "0A-FF"; after lowering the case and removing the
            // dashes, this becomes "0aff".
            return BitConverter.ToString(_bytes).ToLower().Replace("-", string.Empty);
        }
        else
        {
            return BitConverter.ToString(_bytes).ToUpper().Replace("-", string.Empty);
        }
    }

    static public byte[] f_HexToByte(string _hex)
    {
        if(string.IsNullOrEmpty(_hex))
        {
            return null;
        }

        // An odd-length string drops its last character: "abc" gives the single byte 0xab.
        var bytes = new byte[_hex.Length / 2];

        for (var i = 0; i < (_hex.Length - 1); i += 2)
        {
            var high = f_GetHex(_hex[i]);
            var low = f_GetHex(_hex[i + 1]);
            // Example: "3f" gives 3 * 16 + 15 = 63.
            bytes[i / 2] = (Byte)(high * 16 + low);
        }

        return bytes;
    }
    
    static public byte f_GetHex(char _x)
    {
        // Digits map to 0 to 9 and letters map from 10 upward, so 'f' gives 15. Any character
        // outside these ranges gives 0.
        if('0' <= _x && _x <= '9') return (byte)(_x - '0');
        if('a' <= _x && _x <= 'z') return (byte)(_x - 'a' + 10);
        if('A' <= _x && _x <= 'Z') return (byte)(_x - 'A' + 10);
        return 0;
    }

    static public string f_GetMD5(string _text)
    {
        // The text is hashed as its UTF-8 bytes.
        return f_GetMD5(Encoding.UTF8.GetBytes(_text));
    }

    static public string f_GetMD5(byte[] _binary)
    {
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] bs = md5.ComputeHash(_binary);

        // The 16-byte digest is returned as 32 lowercase hex characters.
        return BitConverter.ToString(bs).ToLower().Replace("-", string.Empty);
    }

}
