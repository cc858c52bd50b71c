/*
 * Holds one person's profile and access details as plain strings for data binding, and raises
 * PropertyChanged after each property is set so bound views update. Eighteen private fields each
 * back one public property, whose setter stores the value and then notifies with the property's
 * name. Age, birth date, access time and the access flag are all kept as text. Any parsing or
 * formatting therefore happens in the code that fills or reads this object, and nothing here
 * validates or compares values before notifying.
 */
namespace AccessControl_V2.Entity
{
    /// <summary>
    /// Implements INotifyPropertyChanged so that WPF bindings to any of these properties refresh
    /// when a setter runs; setting the same value again still raises the event.
    /// </summary>
    public class userInformation : System.ComponentModel.INotifyPropertyChanged
    {
        private string userId;
        private string userName;
        /// <summary>
        /// Age is stored as text, so a value like 42 arrives as a string rather than a number, and
        /// no range is enforced.
        /// </summary>
        private string userAge;
        private string gender;
        /// <summary>
        /// The access flag is held as a string; this class does not restrict it to any set of
        /// values.
        /// </summary>
        private string isAccess;
        /// <summary>
        /// Birth date and access time are strings too, so their format is whatever the caller
        /// supplies.
        /// </summary>
        private string birthDate;
        private string accessDateTime;
        private string centerName;
        private string language;
        /// <summary>
        /// Three landline slots and two mobile slots are separate fields, each notifying on its own
        /// name, so a view can bind each one independently.
        /// </summary>
        private string teleContact1;
        private string teleContact2;
        private string teleContact3;
        private string mobContact1;
        private string mobContact2;
        private string emailContact;
        private string registrationid;
        /// <summary>
        /// The fields department and imagepath differ from their property names UserDepartment and
        /// UserImagePath; notifications use the property names.
        /// </summary>
        private string department;
        private string imagepath;
        public string UserID
        {
            get
            {
                return userId;
            }
            set
            {
                userId = value;
                // The event name is UserID with a capital D, matching the property, while the
                // field is userId; a binding path must use UserID.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("UserID"));
            }
        }
        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("UserName"));
            }
        }
        public string UserAge
        {
            get
            {
                return userAge;
            }
            set
            {
                userAge = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("UserAge"));
            }
        }
        public string Gender
        {
            get
            {
                return gender;
            }
            set
            {
                gender = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Gender"));
            }
        }
        public string IsAccess
        {
            get
            {
                return isAccess;
            }
            set
            {
                isAccess = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsAccess"));
            }
        }
        public string BirthDate
        {
            get
            {
                return birthDate;
            }
            set
            {
                birthDate = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("BirthDate"));
            }
        }
        public string AccessDateTime
        {
            get
            {
                return accessDateTime;
            }
            set
            {
                accessDateTime = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("AccessDateTime"));
            }
        }
        public string CenterName
        {
            get
            {
                return centerName;
            }
            set
            {
                centerName = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CenterName"));
            }
        }
        public string Language
        {
            get
            {
                return language;
            }
            set
            {
                language = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Language"));
            }
        }
        public string TeleContact1
        {
            get
            {
                return teleContact1;
            }
            set
            {
                teleContact1 = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("TeleContact1"));
            }
        }

        public string TeleContact2
        {
            get
            {
                return teleContact2;
            }
            set
            {
                teleContact2 = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("TeleContact2"));
            }
        }
        public string TeleContact3
        {
            get
            {
                return teleContact3;
            }
            set
            {
                teleContact3 = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("TeleContact3"));
            }
        }
        public string MobContact1
        {
            get
            {
                return mobContact1;
            }
            set
            {
                mobContact1 = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("MobContact1"));
            }
        }

        public string MobContact2
        {
            get
            {
                return mobContact2;
            }
            set
            {
                mobContact2 = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("MobContact2"));
            }
        }
        public string EmailContact
        {
            get
            {
                return emailContact;
            }
            set
            {
                emailContact = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("EmailContact"));
            }
        }
        public string RegistrationId
        {
            get
            {
                return registrationid;
            }
            set
            {
                registrationid = value;
                // Raised under RegistrationId; a binding written with the field spelling
                // registrationid would not match.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("RegistrationId"));
            }
        }
        public string UserDepartment
        {
            get
            {
                return department;
            }
            set
            {
                department = value;
                // Raised as UserDepartment, so bindings must use that full property name.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("UserDepartment"));
            }
        }
        public string UserImagePath
        {
            get
            {
                return imagepath;
            }
            set
            {
                imagepath = value;
                // Raised as UserImagePath; any view showing the image must bind to this name to
                // see a new path.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("UserImagePath"));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public, so code outside the setters can also raise a notification; it does nothing when
        /// no handler is attached.
        /// </summary>
        public void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }
    }
}
