using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class Utilities
{
    public static string moneyVerifyField = "2sQtVhi5L4";
    public static string carListStrVerifyField = "lX6Me0eLTV";
    public static string playerCarVerifyField = "Uhkqe1jhJi";



    //уменьшим вероятность взлома - введем пару переменных которые вроде бы важны для верификации хешей и сохраним
    //их в коде в обфускированном варианте
    public static int randomNumber = 822601;
    /// <summary>
    /// Appended to every input before hashing, so changing it changes every hash Md5Sum returns.
    /// </summary>
    public static string randomString = "YOUR_SALT_HERE";
 
    
    //генерация MD5sum
    public static string Md5Sum(string strToEncrypt)
    {
        strToEncrypt = strToEncrypt + randomString + string.Empty;
        
        System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();

        byte[] bytes = ue.GetBytes(strToEncrypt);
        // encrypt bytes
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);
        // Convert the encrypted bytes back to a string (base 16)
        string hashString = "";
        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Each byte becomes two lowercase hex digits, for example 10 gives "0a". The 16 bytes
            // give 32 characters, so the final PadLeft adds nothing.
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }
        return hashString.PadLeft(32, '0');
    }
}
