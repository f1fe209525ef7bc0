/*
 * Stand-in for the ads plug-in's native calls (GoogleMobileAds.iOS.Externs): instead of a native
 * request it keeps what each request holds, so that what the game asked for can be read back.
 */
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.iOS
{
    public class NativeRequest
    {
        public readonly List<string> Keywords = new List<string>();
        public readonly List<string> TestDevices = new List<string>();
        public readonly Dictionary<string, string> Extras = new Dictionary<string, string>();
        public DateTime? Birthday;
        public int? Gender;
        public bool? ChildDirected;
        public string RequestAgent;
    }

    public static class Externs
    {
        public static readonly List<NativeRequest> Requests = new List<NativeRequest>();

        public static IntPtr GADUCreateRequest()
        {
            Requests.Add(new NativeRequest());
            return new IntPtr(Requests.Count);
        }

        public static void GADUAddKeyword(IntPtr request, string keyword) { Get(request).Keywords.Add(keyword); }
        public static void GADUAddTestDevice(IntPtr request, string deviceId) { Get(request).TestDevices.Add(deviceId); }
        public static void GADUSetBirthday(IntPtr request, int year, int month, int day) { Get(request).Birthday = new DateTime(year, month, day); }
        public static void GADUSetGender(IntPtr request, int genderEnum) { Get(request).Gender = genderEnum; }
        public static void GADUTagForChildDirectedTreatment(IntPtr request, bool childDirectedTreatment) { Get(request).ChildDirected = childDirectedTreatment; }
        public static void GADUSetExtra(IntPtr request, string key, string value) { Get(request).Extras[key] = value; }
        public static void GADUSetRequestAgent(IntPtr request, string requestAgent) { Get(request).RequestAgent = requestAgent; }

        private static NativeRequest Get(IntPtr request) { return Requests[request.ToInt32() - 1]; }
    }
}
