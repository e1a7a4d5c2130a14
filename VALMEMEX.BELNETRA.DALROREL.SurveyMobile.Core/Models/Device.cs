using System.Linq;
using System.Text;
using SQLite;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
	/// <summary>
	/// Record of device hardware (for Tablets only)
	/// </summary>
	public class Device
	{
		public int? Id { get; set; }

		public int BuildNumber { get; set; }

		public string VersionName { get; set; }
        
		public string DeviceName { get; set; }

		public byte[] UniqueDeviceID { get; set; }

		public bool IsAllowed { get; set; }

		public int CurrentUserId { get; set; }

		/// <summary>
		/// This is hard coded in the old app with a value of 4.
		/// </summary>
		public int PDAAppId { get { return 4; } }

		public string OSVersion { get; set; }

		public Device ()
		{
		}

        /// <summary>
        /// Encoded as UTF-8, so the 20-byte cut works on bytes, not characters, and can split a
        /// multi-byte character. For example, 25 ASCII characters keep only the first 20. A null
        /// string makes GetBytes throw.
        /// </summary>
        public static byte[] GetUniqueDeviceIdArrayFromString(string uniqueDeviceIdString)
        {
            byte[] uniqueDeviceId = Encoding.UTF8.GetBytes(uniqueDeviceIdString);

            // the device char(20) ID in the db can't accept a larger array
            if (uniqueDeviceId.Length > 20)
            {
                uniqueDeviceId = uniqueDeviceId.Take(20).ToArray();
            }

            return uniqueDeviceId;
        }
	}
}
