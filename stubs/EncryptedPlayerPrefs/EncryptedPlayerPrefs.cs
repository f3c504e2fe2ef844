// Stand-in for the EncryptedPlayerPrefs helper (outside script, not rebuilt): see README.md.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs with hidden keys and encrypted values. A key is stored as the base64 SHA-256 hash
/// of a salt and the key; a value as base64 of a random IV followed by its AES-256-CBC
/// ciphertext, under a key derived from a passphrase held in this class.
/// </summary>
public static class EncryptedPlayerPrefs
{
    private const string Passphrase = "prefs-passphrase-7f3c9a51";
    private const string KeySalt = "prefs-key-salt-2b84e6d0";
    private static readonly byte[] aesKey = SHA256.HashData(Encoding.UTF8.GetBytes(Passphrase));

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(StoredKey(key));
    }

    /// <summary>The decrypted value, or "" if the key is not set.</summary>
    public static string GetString(string key)
    {
        string storedKey = StoredKey(key);
        if (!PlayerPrefs.HasKey(storedKey))
        {
            return "";
        }
        return Decrypt(PlayerPrefs.GetString(storedKey));
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(StoredKey(key), Encrypt(value));
    }

    private static string StoredKey(string key)
    {
        return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(KeySalt + key)));
    }

    private static string Encrypt(string plainText)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = aesKey;
            aes.GenerateIV();
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);
            byte[] stored = new byte[aes.IV.Length + cipher.Length];
            Buffer.BlockCopy(aes.IV, 0, stored, 0, aes.IV.Length);
            Buffer.BlockCopy(cipher, 0, stored, aes.IV.Length, cipher.Length);
            return Convert.ToBase64String(stored);
        }
    }

    private static string Decrypt(string storedText)
    {
        byte[] stored = Convert.FromBase64String(storedText);
        using (Aes aes = Aes.Create())
        {
            aes.Key = aesKey;
            int ivLength = aes.BlockSize / 8;
            byte[] iv = new byte[ivLength];
            Buffer.BlockCopy(stored, 0, iv, 0, ivLength);
            byte[] cipher = new byte[stored.Length - ivLength];
            Buffer.BlockCopy(stored, ivLength, cipher, 0, cipher.Length);
            return Encoding.UTF8.GetString(aes.DecryptCbc(cipher, iv));
        }
    }
}
