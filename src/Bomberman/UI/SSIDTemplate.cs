/*
 * Builds and parses hotspot names of the form prefix-name-feemode, so a joiner can read the host's
 * fee and mode from the network name alone. For example, name Host, fee 250 and mode 2 give
 * PB-Host-002502, which parses back to fee 250 and mode 2.
 */
using UnityEngine;

namespace Bomberman.UI
{
public class SSIDTemplate
{
 public string ssid;
 public string name;
 public int fee;
 public MultiplayerGameMode mode;
 
 public static SSIDTemplate GetSSIDTemplate(string ssid)
 {
  string[] words = ssid.Split(new char[]{'-'});
  if(words.Length > 2)
  {
   string type = words[0];
   if(type != WifiManager.WANTED_SSID)
   {
    return null;
   }
   
   string roomName = words[1];
   // The last part is taken rather than words[2], so parsing still finds the fee and mode when the
   // name itself contains hyphens; the room name then keeps only its first segment.
   string feeWithMode = words[words.Length - 1];
   if(feeWithMode.Length != 6)
   {
    return null;
   }
   string feeStr = feeWithMode.Substring(0, 5);
   string modeStr = string.Empty + feeWithMode[feeWithMode.Length-1];
   int fee = -1;
   int modeInt = -1;
   if(!int.TryParse(feeStr, out fee))
   {
    return null;
   }
   if(!int.TryParse(modeStr, out modeInt))
   {
    return null;
   }
   
   return new SSIDTemplate
   {
    ssid = ssid,  
    name = roomName,
    fee = fee,
    mode = (MultiplayerGameMode)modeInt 
   };
  }
  return null;
 }
 
 public static string GenerateSSID(string name, int fee, MultiplayerGameMode mode)
 {
  if (name.Length > 15)
  {
   name = name.Substring(0, 15);
  }
 	// The name round-trips only for fees 0–99999 and modes 0–9. Wider values make the last part
 	// longer than 6 characters, and GetSSIDTemplate then returns null.
 	string feeWithMode = fee.ToString("00000") + ((int)mode).ToString() ;
  return WifiManager.WANTED_SSID + "-" + name + "-" + feeWithMode;
 }
}
}
