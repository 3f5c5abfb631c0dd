/*
 * Passes analytics events and device-info lookups to a static Java class through the shared
 * AndroidBehaviour instance.
 */
using UnityEngine;

public class AndroidSanalyze : AndroidBehaviour {
	public static void OnEvent(string eventId, string eventParams) {
		instance.CallStatic ("com.digital.cloud.SanalyzeManager", "on_event", eventId, eventParams);
	}

	public static string GetDeviceInfoByKey(string key) {
		try {
            string value = instance.CallStatic<string> ("com.digital.cloud.SanalyzeManager", "get_device_string_value", key);
            // A null result and any exception thrown by the call both return the same fallback
            // string.
            if (value == null) {
                value = "GetDeviceInfoFiled";
            }
            return value;
        } catch {
            return "GetDeviceInfoFiled";
        }
	}
}
