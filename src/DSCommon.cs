using System;
using System.Globalization;

namespace DesktopStation
{
    /// <summary>
    /// Number parsing for the fields of the gateway's @-lines. Text that is not a number gives 0.
    /// </summary>
    public static class DSCommon
    {
        public static int ParseStrToIntHex(string inText)
        {
            int retVal;

            int.TryParse(inText, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out retVal);

            return retVal;
        }

        public static UInt32 ParseStrToUInt32Hex(string inText)
        {
            UInt32 retVal;

            UInt32.TryParse(inText, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out retVal);

            return retVal;
        }

        public static int ParseStrToInt(string inText)
        {
            int retVal;

            int.TryParse(inText, NumberStyles.Integer, CultureInfo.InvariantCulture, out retVal);

            return retVal;
        }
    }
}
