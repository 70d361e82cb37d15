/*
 * Static entry points for initialisation, simple and revenue event tracking, offline mode and
 * enabling, each gated by the same check that the player is not the macOS or Windows Unity editor;
 * no state is kept between calls here.
 */
using UnityEngine;

public class AdjustSdk
{
  public static void Init(string appToken, bool isSandboxEnvironment, int logLevel)
  {
    // Calls made while playing inside either editor skip the guarded block entirely.
    if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
    {
    }
  }

  
  public static void TrackRevenueEvent(string eventToken, string orderID, float revenues, string currency)
  {
    if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
    {
    }
  }

  public static void TrackSimpleEvent(string eventToken)
  {
    if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
    {
    }
  }

  public static void SetOfflineMode(bool offline)
  {
    if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
    {
    }
  }

  public static void SetEnabled(bool enabled)
  {
    if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
    {
    }
  }
}
