using System.Linq;
using SQLite;
using System;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using System.Security.Cryptography;
using Cirrious.CrossCore;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    /// <summary>
    /// A user who is cached locally, with a stored password blob checked on device; Password and
    /// IsAuthenticated are never stored.
    /// </summary>
    public class User
    {
        [PrimaryKey]
        public int Id { get; set; }
        [MaxLength(25), Indexed]
        public string UserName { get; set; }
        [MaxLength(100)]
        public string Name { get; set; }
        [MaxLength(16)]
        public byte[] PasswordBlob { get; set; }
        public DateTime LastUpdated { get; set; }
        [Indexed]
        public int ClientID { get; set; }
        public int DBRoleID { get; set; }
        [MaxLength(36), Indexed]
        public string RowGuid { get; set; }
        [Ignore]
        public bool IsAuthenticated { get; set; }
        [Ignore]
        public string Password { get; set; }

        public User() { }

        /// <summary>
        /// Authenticates the user by the userName and password
        /// </summary>
        public bool AuthenticateUser(byte[] enteredPassWordBlob)
        {
            // A user with no stored blob can never authenticate. A null entered blob with a stored
            // blob present throws in SequenceEqual.
            if (this.PasswordBlob == null)
                return false;
            else
            {
                IsAuthenticated = PasswordBlob.SequenceEqual(enteredPassWordBlob);
                return IsAuthenticated;
            }
        }

        /// <summary>
        /// The copy is shallow, so PasswordBlob is shared with the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Comparer method to sort alphabetically by user name.
        /// Compares the last words of the names first, then the leading words
        /// in order until an inequality is found
        /// </summary>
        public int CompareTo(User other)
        {
            // If this Name is null, the call throws; otherwise any null or empty name is compared
            // as a whole string.
            if (string.IsNullOrEmpty(this.Name) || string.IsNullOrEmpty(other.Name))
                return Name.CompareTo(other.Name);

            char[] delimiters = new char[]{ ' ' };
            string[] splitEnteredName = Name.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
            string[] splitOtherSearch = other.Name.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

            // For example, "Ann Smith" vs "Bob Smith": the surnames are equal, so the loop goes on
            // to compare the first names. Names made only of spaces leave an empty array and throw
            // here.
            int result = splitEnteredName[splitEnteredName.Length - 1].CompareTo(splitOtherSearch[splitOtherSearch.Length - 1]);
            for (int i = 0; result == 0 && (i < splitEnteredName.Count() - 1) && (i < splitOtherSearch.Length - 1); i++)
                result = splitEnteredName[i].CompareTo(splitOtherSearch[i]);
            return result;
        }
    }
}
