/*
 * Converts a managed AdRequest into a native iOS request handle by creating it through Externs and
 * copying keywords, test devices, the optional birthday, gender and child-directed flag, and the
 * extras onto it.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using GoogleMobileAds.iOS;

namespace GoogleMobileAds.iOS
{
    internal class Utils
    {
        public static IntPtr BuildAdRequest(AdRequest request)
        {
            IntPtr unityRequest = Externs.GADUCreateRequest();

            foreach (string keyword in request.Keywords)
                Externs.GADUAddKeyword(unityRequest, keyword);

            foreach (string deviceID in request.TestDevices)
                Externs.GADUAddTestDevice(unityRequest, deviceID);

            // Optional fields are passed only when they have a value; the birthday goes as
            // separate year, month and day integers.
            if (request.Birthday.HasValue)
            {
                DateTime birthday = request.Birthday.GetValueOrDefault();
                Externs.GADUSetBirthday(unityRequest, birthday.Year, birthday.Month, birthday.Day);
            }
            if (request.Gender.HasValue)
                Externs.GADUSetGender(unityRequest, (int)request.Gender.GetValueOrDefault());

            if (request.TagForChildDirectedTreatment.HasValue)
                Externs.GADUTagForChildDirectedTreatment(unityRequest, request.TagForChildDirectedTreatment.GetValueOrDefault());

            foreach (var entry in request.Extras)
                Externs.GADUSetExtra(unityRequest, entry.Key, entry.Value);

            Externs.GADUSetRequestAgent(unityRequest, "unity-3.0.5");

            return unityRequest;
        }
    }
}
