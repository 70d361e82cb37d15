/*
 * Bridges Unity to an Android Java Alipay class: a nested holder looks up that class and the
 * current Unity activity once, Init forwards the app id and keys, and Pay joins the order fields
 * into one pipe-delimited string sent with the activity. Both calls do nothing inside the macOS
 * and Windows editors.
 */
using UnityEngine;
using System.Text;

public class AlipaySdk
{

  protected static AndroidJavaClass Alipay
	{
		get { return SingletonHolder.Alipayclass; }
	}
	
	protected static AndroidJavaObject Activity
	{
		get { return SingletonHolder.Activity; }
	}
	
	private static class SingletonHolder
	{
		public static AndroidJavaClass Alipayclass;
		public static AndroidJavaObject Activity;
		
		/// <summary>
		/// Runs on first access to either property, which happens only inside the non-editor
		/// branches, so editor runs never touch the Java classes.
		/// </summary>
		static SingletonHolder()
		{
			Alipayclass = new AndroidJavaClass("com.squid.platformsdk.Alipay");
			// The using block disposes only the UnityPlayer class wrapper; the activity object
			// fetched from it stays in the static field.
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		    {
		        Activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		    }
		}
	}
	public static void Init(string appId, string rsaPrivateKey, string rsa2PrivateKey)
  {
    if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
    {
       Alipay.CallStatic("initAlipay",appId,rsaPrivateKey,rsa2PrivateKey);
    }
  }

  
  public static void Pay(string outTradeNo, string subject, string body, string price,string notifyUrl,string passbackParams)
  {
    if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
    {
      StringBuilder sb = new StringBuilder();
      // Field order is trade number, price, subject, body, notify URL, passback params, so trade
      // "A1" at price "9.99" starts the string as "A1|9.99|".
      sb.Append(outTradeNo);sb.Append("|");
      sb.Append(price);sb.Append("|");
      sb.Append(subject);sb.Append("|");
      sb.Append(body);sb.Append("|");
      sb.Append(notifyUrl);sb.Append("|");
      sb.Append(passbackParams);
      
      Alipay.CallStatic("payV2",sb.ToString()
        ,Activity);
    }
  }
}
