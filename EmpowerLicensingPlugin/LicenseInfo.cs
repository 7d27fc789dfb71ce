/*
 * Holds one license record as plain values. The constructor copies its eight arguments into
 * properties, and their private setters leave them fixed afterwards, since no code here writes
 * them again.
 */
namespace EmpowerLicensingPlugin
{
    /// <summary>
    /// One installed license as EnumOptions reports it, kept by ListLicenses for FillInfo.
    /// </summary>
    public class LicenseInfo
    {
        /// <summary>
        /// The parameters follow the index and then the seven values EnumOptions fills, in the same
        /// order, so a caller can pass them straight through. No value is checked, and the dates
        /// stay unparsed strings.
        /// </summary>
        public LicenseInfo(short index, short numOpts, string serialNo, int licCount, string instName,
                           string startDate, string expDate, int daysRemain)
        {
            Index = index;
            NumOpts = numOpts;
            SerialNo = serialNo;
            LicCount = licCount;
            InstName = instName;
            StartDate = startDate;
            ExpDate = expDate;
            DaysRemain = daysRemain;
        }

        public short Index { get; private set; }
        public short NumOpts { get; private set; }
        public string SerialNo { get; private set; }
        public int LicCount { get; private set; }
        public string InstName { get; private set; }
        public string StartDate { get; private set; }
        public string ExpDate { get; private set; }
        public int DaysRemain { get; private set; }
    }
}
