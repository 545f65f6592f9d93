/*
 * Holds the fixed user-facing message texts as constants, so pages show the same wording for the
 * same condition.
 */
namespace PeopleGroup.Util
{
    public class MessageUtil
    {
        /// <summary>
        /// InputGmail shows this when the contact picker closes with nobody selected.
        /// </summary>
        public const string NO_SELECT_PEOPLE = "Please select the contact person before proceed to next step operation.";
        /// <summary>
        /// MainPage shows this and the next message when a group yields no phone numbers or no
        /// email addresses.
        /// </summary>
        public const string NO_SELECT_PHONE_PEOPLE = "no phone number.";
        public const string NO_SELECT_EMAIL_PEOPLE = "no email address.";

        public const string GROUP_NAME_MAX = "The name of the group is limited within 20 characters.";
        public const string GROUP_NAME_EXIST = "The name of the group has exsited.";

        public const string DELETE_PEOPLE = "Do you want to delete the contact person you choose.";

        /// <summary>
        /// InputGmail shows these two on a failed Google sign-in and on a failed contact or group
        /// download.
        /// </summary>
        public const string SIGNIN_ERROR = "Verify failed, please check the email address and password.";
        public const string LOADING_ERROR = "Loading the contact person operation failed.";


        public const string GROUP_NO_EXIST = "The Group does not exist.";
        public const string USER_NO_EXIST = "The User does not exist.";
        public const string NAME_REPEAT = "The name of the members can't be repeated in the same group.";
        




    }
}
