/*
 * Shows a user's profile by posting their ID to the server's get_details endpoint and filling the
 * texts and power-up bars from the reply. The reply is a JSON object read with MiniJSON; on a
 * success status its data.JSONData string is deserialized with Newtonsoft.Json into UserData and
 * passed to SetProfileData. Guests fetch nothing, so the view keeps whatever it showed last. Error
 * responses and unexpected shapes end in OnLoadDataFailed, which only logs.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Bomberman;
using SimpleFirebaseUnity;
using Newtonsoft.Json;

public class PlayerProfileView : BaseView
{
    public Text playerName_Text;
    public Text playerLevel_Text;
    public Text gamesPlayed_Text;
    public Text gamesWon_Text;
    public Text winningPercentage_Text;
    public Text noOfCoins_Text;
    public Text noOfCoinsSpent_Text;
    public Text noOfCoinsWon_Text;



    public RawImage profilePicture_RawImage;
    public List<Image> powerUps_Images;

    void OnEnable()
    {
        
    }

    void OnDisable()
    {

    }

    public void ShowView(string userID)
    {
        base.ShowView();
        // The texts keep the previous profile's values until the request completes.
        GetUserInfo(userID);
    }

    public void GetUserInfo(string userID)
    {
        if (!GameManager.Instance.IsPlayAsGuest)
        {
            StartCoroutine(GetUserDetail(userID));
        }
    }

    public void SetPackInfo(PowerUpPack pack)
    {
        // Each unit fills a quarter of its bar, clamped at full, e.g. flame size 3 fills 0.75.
        powerUps_Images[0].fillAmount = Mathf.Lerp(0, 1, pack.FlameSize / 4f);
        powerUps_Images[1].fillAmount = Mathf.Lerp(0, 1, pack.NoOfBombs / 4f);
        powerUps_Images[2].fillAmount = Mathf.Lerp(0, 1, pack.Speed / 4f);
    }

    UserData GetDeserializeUserData(string data)
    {
        return JsonConvert.DeserializeObject<UserData>(data);
    }

    void OnLoadDataFailed()
    {
        Debug.Log("Failed Loading");
    }

    void SetProfileData(UserData userData)
    {
        Debug.Log("loaded Data");
        SetPackInfo(DataManager.Instance.GetCurrentPowerPack(userData));
        playerLevel_Text.text = "LEVEL  " + userData.PlayerLevel;
        playerName_Text.text = string.Empty + userData.UserName.ToUpper();
        gamesPlayed_Text.text = string.Empty + userData.TotalGamesPlayed;
        gamesWon_Text.text = string.Empty + userData.TotalGamesWon;
        // Integer division truncates, e.g. 3 won of 8 played shows "37 %"; with no games played
        // the text is 100 %.
        if (userData.TotalGamesPlayed > 0)
        {
            winningPercentage_Text.text = string.Empty + (userData.TotalGamesWon * 100) / userData.TotalGamesPlayed + " %";
        }
        else
        {
            winningPercentage_Text.text = "100 %";
        }
        noOfCoins_Text.text = string.Empty + userData.UserCoins;
        noOfCoinsSpent_Text.text = string.Empty + userData.CoinsSpent;
        noOfCoinsWon_Text.text = string.Empty + userData.CoinsWon;

        StartCoroutine(SetProfilePicture("https://graph.facebook.com/100000000000000/picture?type=large"));
    }

    IEnumerator SetProfilePicture(string defaulUrl = "https://graph.facebook.com/100000000000000/picture?type=large")
    {
        WWW w = new WWW(defaulUrl);
        yield return w;

        // The texture is used only when the download had no error and produced a texture.
        if (w.error == null && w.texture)
        {
            profilePicture_RawImage.texture = w.texture;
        }
        else
        {
            Debug.Log("No Image Data");
        }
    }

    IEnumerator GetUserDetail(string UserID)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Accesstoken", "YOUR_ACCESS_TOKEN");

        // Sent as a URL-encoded form; passing form data makes WWW send a POST.
        headers.Add("Content-Type", "application/x-www-form-urlencoded");
        WWWForm form = new WWWForm();
        form.AddField("FacebookID", UserID);
        
        WWW w = new WWW((DataManager.Instance.URL_PREFIX + "bomberman/user/get_details"), form.data, headers);
        yield return w;
        if (w.error == null)
        {
            // A reply that is not a JSON object deserializes to null and counts as a failure.
            var data = MiniJSON.Json.Deserialize(w.text) as Dictionary<string, object>;
            if ((data != null) && data.ContainsKey("status"))
            {
                if (data["status"].ToString().Equals("success"))
                {
                    // A success status without a data key calls neither branch, so the view stays
                    // as it was.
                    if (data.ContainsKey("data"))
                    {
                        Dictionary<string, object> receivedData = data["data"] as Dictionary<string, object>;
                        if (receivedData != null)
                        {
                            Debug.Log(w.text);
                            // JSONData holds a second JSON document as a string, which is decoded
                            // separately into UserData.
                            UserData userData = GetDeserializeUserData(receivedData["JSONData"].ToString());
                            SetProfileData(userData);
                        }
                        else
                        {
                            OnLoadDataFailed();
                        }
                    }
                }
                else
                {
                    OnLoadDataFailed();
                }
            }
            else
            {
                OnLoadDataFailed();
            }
        }
        else
        {
            OnLoadDataFailed();
        }
    }

    public void OnClose()
    {
        HideView();
    }

  
  

}
