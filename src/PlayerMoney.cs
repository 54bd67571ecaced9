/*
 * Keeps the coin balance in PlayerPrefs next to a checksum of it, and zeroes the balance when the
 * two disagree. It shows the balance on whichever GUI controller shares the object.
 */
using UnityEngine;
using System;

public class PlayerMoney : MonoBehaviour {
    public string preface;
    public bool withSound;
    int money;
    string clickSound = "coin_bay";
    GUIController guiCtrl;
    GarageGuiController garageGuiCtrl;
    void Awake () {
        guiCtrl = GetComponent<GUIController> ();
        garageGuiCtrl = GetComponent<GarageGuiController> ();
    }
    void Start () {
        if (withSound) {
            gameObject.AddComponent<AudioSource> ();
            GetComponent<AudioSource> ().clip = Resources.Load (clickSound) as AudioClip;
            GetComponent<AudioSource> ().playOnAwake = false;
        }
        LoadMoney ();
    }
    /// <summary>
    /// A saved balance must have a matching stored checksum; if the checksum is missing or
    /// different, the balance is zeroed and saved again. With no saved balance nothing is checked
    /// and money stays 0.
    /// </summary>
    void LoadMoney () {
        string moneyCheckKey = null;
        string moneyVerifyKey = null;
        string moneyVerifyField = Utilities.moneyVerifyField;

        if (PlayerPrefs.HasKey ("money")) {
            money = PlayerPrefs.GetInt ("money");
            moneyVerifyKey = Utilities.Md5Sum (money + string.Empty);
        }
        if (PlayerPrefs.HasKey (moneyVerifyField)) {
            moneyCheckKey = PlayerPrefs.GetString (moneyVerifyField);
        }
        if (moneyVerifyKey != null && !moneyVerifyKey.Equals (moneyCheckKey)) {
            money = 0;
            SaveMoney ();
        }
        if (guiCtrl) {
            guiCtrl.ShowMoney (preface + string.Empty + money);
        } else if (garageGuiCtrl) {
            garageGuiCtrl.ShowMoney (preface + string.Empty + money);
        }
    }
    public int GetMoney () {
        return money;
    }
    /// <summary>
    /// Saves at once and, unlike LoadMoney, updates both GUI controllers if both exist, in
    /// translucent red. The sound plays only if withSound is set and the caller asks for it.
    /// </summary>
    public void AddMoney (int _money, bool sound) {
        money += _money;
        SaveMoney ();
        if (guiCtrl) {
            guiCtrl.ShowMoney (preface + string.Empty + money, new Color (1f, 0f, 0f, 0.5f));
        }
        if (garageGuiCtrl) {
            garageGuiCtrl.ShowMoney (preface + string.Empty + money, new Color (1f, 0f, 0f, 0.5f));
        }
        if (withSound && sound)
            GetComponent<AudioSource> ().Play ();
    }
    void SaveMoney () {
        PlayerPrefs.SetInt ("money", money);
        PlayerPrefs.SetString (Utilities.moneyVerifyField, Utilities.Md5Sum (money + string.Empty));
    }
}
