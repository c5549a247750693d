using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;

public class CheckFirstTimeInstall : MonoBehaviour
{
	void Start()
	{		
		GetInfomation();
	}

	// Update is called once per frame
	void Update ()
	{		
	}

	void GetInfomation()
	{
#if !UNITY_EDITOR 
		if(!PlayerPrefs.HasKey("FirstInstallCheck"))
		{
			StartCoroutine(SendInformation());
		}
		else
		{
			Debug.Log("Not first time install");
			Destroy(this.gameObject);
		}
#endif
	}

	IEnumerator SendInformation()
	{
		string requestUrl = "https://dataapi.example/data_api/appinfo.php?appid=1&uinfo={0}&uid={1}&idfa={2}";
		requestUrl = string.Format(requestUrl, GetMacAddress(), GetUid(), GetIdfa());

		WWW w = new WWW(requestUrl);
		Debug.Log(requestUrl);
		
		yield return w;
		Debug.Log(w.text);
		if(string.IsNullOrEmpty(w.error))
		{
			PlayerPrefs.SetInt("FirstInstallCheck",1);
			PlayerPrefs.Save();
		}
		w.Dispose();
		Destroy(this.gameObject);
	}

	//mac
    private string GetMacAddress()  
   	{  
        string macAddress = string.Empty;  
        NetworkInterface[] nis = NetworkInterface.GetAllNetworkInterfaces();  
        foreach (NetworkInterface ni in nis)  
        {  
            PhysicalAddress pa = ni.GetPhysicalAddress();  
            if (pa.ToString()!=string.Empty)  
            {  
                macAddress = pa.ToString();  
                return macAddress;  
            }  
        }  
        return string.Empty;  
    }

	string GetUid()
	{
		string uid = string.Empty;

		return uid??string.Empty;
	}

	string GetIdfa()
	{
		string idfa = string.Empty;
		
		return idfa??string.Empty;
	}
}
