/*
 * Holds private iOS and Android plugin version strings and an enum for the SDK's zone: foreign is
 * 0 and domestic (mainland) is 1.
 */
using System;

namespace UPTrace
{
    public class UPTraceConstant
    {
        private static readonly String Version_Of_Ios_In_Plugin     = "3007";
        private static readonly String Version_Of_Android_In_Plugin = "3017";
        public enum UPTraceSDKZoneEnum
        {
            UPTraceSDKZoneForeign  			= 0,//海外
            UPTraceSDKZoneDomestic 			= 1,//大陆
        }

        public UPTraceConstant()
        {
        }
    }
}
