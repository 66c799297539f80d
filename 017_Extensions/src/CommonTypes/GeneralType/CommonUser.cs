/*
 * Holds a system user's public profile and, optionally, private credential data; each part comes
 * in through its own carrier class. The first constructor copies UserInfo after checking the name,
 * the surname and a positive id. The second constructor runs the first, then copies
 * PrivateUserInfo and sets FullTrust. ToLowTrust rebuilds a copy through the first constructor
 * only, so private values stay unset. Id, creation date, auth key, salt, token and restore data
 * have no setters, while most profile fields, email, password and the confirmation code do.
 * EqualityComparer compares users by Id alone.
 */
using System;
using System.Collections.Generic;

namespace Extensions.CommonTypes.GeneralType
{
    /// <summary>
    /// Общий класс для пользователей системы
    /// </summary>
    [Serializable]
    public sealed class CommonUser
    {
        /// <summary>
        /// Set only by the constructor that takes PrivateUserInfo; otherwise it stays null.
        /// </summary>
        private readonly string auth_key;
        private DateTime? birthdate;
        private bool confirm_email;
        private DateTime? confirm_email_date;
        private string fl_courses;
        private string fl_education;
        private string fl_experience;
        private string fl_software;
        private string fl_speciality;
        private string fl_works;
        private string vk;
        private string name;
        private string patronymic;
        private string phone;
        /// <summary>
        /// Readonly and without a setter, so it is fixed once copied from UserInfo.
        /// </summary>
        private readonly DateTime creation_date;
        private string skype;
        private string surname;
        private string town;
        /// <summary>
        /// subscribe, last_visit_date, login_attempts, id_avatar and id_mailbox are readonly and
        /// have no setters, so they change only by building a new CommonUser.
        /// </summary>
        private readonly bool subscribe;
        private readonly DateTime? last_visit_date;
        private readonly int login_attempts;
        private readonly int? id_avatar;
        private readonly int id_mailbox;
        private string viber;
        private string whats_app;
        private string telegram;
        private string facebook;
        private CommonDepartment common_department;
        private string personnel_number;
        private string job_title;
        private string discord;
        private TimeSpan start_work;
        private TimeSpan end_work;
        /// <summary>
        /// confirm_email_code, email and password are filled only by the private-info constructor
        /// but have setters, so they can also be assigned on a low-trust object.
        /// </summary>
        private string confirm_email_code;
        private string email;
        private string password;
        private readonly int id;
        /// <summary>
        /// True only when the PrivateUserInfo constructor has run; the public constructor leaves it
        /// false.
        /// </summary>
        private readonly bool full_trust;
        /// <summary>
        /// salt, restore_pass_code and restore_pass_date are readonly and come only from
        /// PrivateUserInfo.
        /// </summary>
        private readonly string salt;
        /// <summary>
        /// Not readonly, but it has no setter, so it is assigned only during construction.
        /// </summary>
        private Guid? token;
        private readonly string restore_pass_code;
        private readonly DateTime? restore_pass_date;
        /// <summary>
        /// Starts from the constructor argument and can be changed later through IsOnline.
        /// </summary>
        private bool is_online;
        /// <summary>
        /// Always false after construction; ToLowTrust carries the current value across with an
        /// initializer.
        /// </summary>
        private bool idle = false;

        /// <summary>
        /// Checks run in a fixed order: null user_info, blank Name, blank Surname, then id less
        /// than or equal to 0. The ArgumentException names the Name or Surname property, not the
        /// user_info parameter.
        /// </summary>
        public CommonUser(int id, UserInfo user_info, bool is_online = false)
        {
            if (user_info == null) throw new ArgumentNullException(nameof(user_info));
            if (string.IsNullOrWhiteSpace(user_info.Name)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(Name));
            if (string.IsNullOrWhiteSpace(user_info.Surname)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(Surname));
            // The id must be positive; 0 or -1 throws ArgumentOutOfRangeException.
            if (id <= 0) throw new ArgumentOutOfRangeException(nameof(id));

            this.id = id;
            this.is_online = is_online;

            // Copies every public profile value from user_info without further checks; the private
            // fields stay null and full_trust stays false.
            name = user_info.Name;
            patronymic = user_info.Patronymic;
            creation_date = user_info.CreationDate;
            surname = user_info.Surname;
            this.subscribe = user_info.Subscribe;
            this.birthdate = user_info.Birthdate;
            confirm_email = user_info.ConfirmEmail;
            this.confirm_email_date = user_info.ConfirmEmailDate;
            this.fl_courses = user_info.FlCourses;
            this.fl_education = user_info.FlEducation;
            this.fl_experience = user_info.FlExperience;
            this.fl_software = user_info.FlSoftware;
            this.fl_speciality = user_info.FlSpeciality;
            this.fl_works = user_info.FlWorks;
            this.vk = user_info.Vk;
            phone = user_info.Phone;
            skype = user_info.Skype;
            town = user_info.Town;
            this.last_visit_date = user_info.LastVisitDate;
            this.login_attempts = user_info.LoginAttempts;
            this.id_avatar = user_info.IdAvatar;
            this.id_mailbox = user_info.IdMailbox;
            this.viber = user_info.Viber;
            this.whats_app = user_info.WhatsApp;
            this.telegram = user_info.Telegram;
            this.facebook = user_info.Facebook;
            // UserInfo exposes the department under the name CommonDepartment1.
            this.common_department = user_info.CommonDepartment1;
            this.personnel_number = user_info.PersonnelNumber;
            this.job_title = user_info.JobTitle;
            this.discord = user_info.Discord;
            this.start_work = user_info.StartWork;
            this.end_work = user_info.EndWork;
        }

        /// <summary>
        /// Chains to the public constructor first, so its checks and copies run before the private
        /// data is examined.
        /// </summary>
        public CommonUser(int id, UserInfo user_info, PrivateUserInfo private_user_info, bool is_online = false) :
            this(id, user_info, is_online)
        {
            // Runs after the public fields are already set, but a null private_user_info still
            // aborts construction with ArgumentNullException.
            if (private_user_info == null) throw new ArgumentNullException(nameof(private_user_info));

            // The only place where full_trust becomes true.
            full_trust = true;

            // The private values are stored unchecked; each of them may be null.
            auth_key = private_user_info.AuthKey;
            confirm_email_code = private_user_info.ConfirmEmailCode;
            email = private_user_info.Email;
            password = private_user_info.Password;
            salt = private_user_info.Salt;
            token = private_user_info.Token;
            restore_pass_code = private_user_info.RestorePassCode;
            restore_pass_date = private_user_info.RestorePassDate;
        }

        /// <summary>
        /// Удаление приватной информации о пользователе
        /// </summary>
        public CommonUser ToLowTrust()
        {
            // Builds a UserInfo from the current field values, including any changes made through
            // setters, and passes it to the public constructor. Id, name and surname are therefore
            // checked again: a name set to whitespace makes this throw ArgumentException. The 32
            // arguments are positional and must match the UserInfo parameter order exactly. The
            // idle flag is copied by the initializer because the constructor has no parameter for
            // it.
            var common_user = new CommonUser(id, new UserInfo(birthdate, confirm_email, confirm_email_date, fl_courses,
                fl_education, fl_experience, fl_software, fl_speciality, fl_works, vk, name, patronymic, phone,
                creation_date, skype, surname, town, subscribe, last_visit_date, login_attempts, id_avatar, id_mailbox, viber,
                whats_app, telegram, facebook, common_department, personnel_number, job_title, discord, start_work, end_work),is_online)
            {
                idle = this.idle
            };

            // Returns a new object with no auth key, email, password, salt, token or restore data
            // and with FullTrust false; this instance keeps its private data.
            return common_user;
        }

        /// <summary>
        /// Prints the id, surname, name and patronymic; a null patronymic leaves a trailing space.
        /// </summary>
        public override string ToString()
        {
            return $"{nameof(Id)}: {Id}, {Surname} {Name} {Patronymic}";
        }

        /// <summary>
        /// ID пользователя
        /// </summary>
        public int Id => id;

        /// <summary>
        /// Ключ авторизации
        /// </summary>
        public string AuthKey => auth_key;

        /// <summary>
        /// Дата рождения
        /// </summary>
        public DateTime? Birthdate
        {
            get { return this.birthdate; }
            set { this.birthdate = value; }
        }

        /// <summary>
        /// Подтверждена почта
        /// </summary>
        public bool ConfirmEmail
        {
            get { return this.confirm_email; }
            set { this.confirm_email = value; }
        }

        /// <summary>
        /// Код подтверждения
        /// </summary>
        public string ConfirmEmailCode
        {
            get { return this.confirm_email_code; }
            set { this.confirm_email_code = value; }
        }

        /// <summary>
        /// Дата подтверждения
        /// </summary>
        public DateTime? ConfirmEmailDate
        {
            get { return this.confirm_email_date; }
            set { this.confirm_email_date = value; }
        }

        /// <summary>
        /// Email
        /// </summary>
        public string Email
        {
            get { return this.email; }
            set { this.email = value; }
        }

        /// <summary>
        /// Расширенная информация, курсы
        /// </summary>
        public string FlCourses
        {
            get { return this.fl_courses; }
            set { this.fl_courses = value; }
        }

        /// <summary>
        /// Расширенная информация, образование
        /// </summary>
        public string FlEducation
        {
            get { return this.fl_education; }
            set { this.fl_education = value; }
        }

        /// <summary>
        /// Расширенная информация, опыт
        /// </summary>
        public string FlExperience
        {
            get { return this.fl_experience; }
            set { this.fl_experience = value; }
        }

        /// <summary>
        /// Расширенная информация, софт
        /// </summary>
        public string FlSoftware
        {
            get { return this.fl_software; }
            set { this.fl_software = value; }
        }

        /// <summary>
        /// Расширенная информация, специальность
        /// </summary>
        public string FlSpeciality
        {
            get { return this.fl_speciality; }
            set { this.fl_speciality = value; }
        }

        /// <summary>
        /// Расширенная информация, опыт работы
        /// </summary>
        public string FlWorks
        {
            get { return this.fl_works; }
            set { this.fl_works = value; }
        }

        /// <summary>
        /// Vk
        /// </summary>
        public string Vk
        {
            get { return this.vk; }
            set { this.vk = value; }
        }

        /// <summary>
        /// Имя
        /// </summary>
        public string Name
        {
            get { return this.name; }
            // Not validated, unlike the constructor; FullName, FullNameLong, ToString and
            // ToLowTrust read the current value.
            set { this.name = value; }
        }

        /// <summary>
        /// Пароль
        /// </summary>
        public string Password
        {
            // Stores any value; on a low-trust object it starts as null.
            get { return this.password; }
            set { this.password = value; }
        }

        /// <summary>
        /// Отчество
        /// </summary>
        public string Patronymic
        {
            // Changing this switches FullName between its two formats.
            get { return this.patronymic; }
            set { this.patronymic = value; }
        }

        /// <summary>
        /// Полное имя, формат: Фамилия И. О.
        /// </summary>
        public string FullName
        {
            get
            {
                // For surname "Aaa", name "Bbb" and patronymic "Ccc" this gives "Aaa B.C."; with a
                // blank patronymic it gives "Aaa B.". It relies on name holding at least one
                // character, which the constructor checks and the Name setter does not.
                return string.IsNullOrWhiteSpace(patronymic) ? $"{surname} {name.Substring(0, 1)}." : $"{surname} {name.Substring(0, 1)}.{patronymic.Substring(0, 1)}.";
            }
        }

        /// <summary>
        /// Полное длинное имя, формат: Фамилия Имя Отчество
        /// </summary>
        public string FullNameLong
        {
            get
            {
                // Null parts become empty strings in the interpolation, and Trim removes the
                // spaces left at the ends. For surname "Aaa", name "Bbb" and no patronymic, "Aaa
                // Bbb " becomes "Aaa Bbb".
                return $"{surname} {name} {patronymic}".Trim();
            }
        }

        /// <summary>
        /// Телефон
        /// </summary>
        public string Phone
        {
            get { return this.phone; }
            set { this.phone = value; }
        }

        /// <summary>
        /// Дата создания
        /// </summary>
        public DateTime CreationDate => creation_date;

        /// <summary>
        /// Код восстановления
        /// </summary>
        public string RestorePassCode => restore_pass_code;

        /// <summary>
        /// Дата получения кода
        /// </summary>
        public DateTime? RestorePassDate => restore_pass_date;

        /// <summary>
        /// Соль для пароля
        /// </summary>
        public string Salt => salt;

        /// <summary>
        /// Skype
        /// </summary>
        public string Skype
        {
            get { return this.skype; }
            set { this.skype = value; }
        }

        /// <summary>
        /// Фамилия
        /// </summary>
        public string Surname
        {
            // Not validated, unlike the constructor; ToLowTrust checks it again and throws if it
            // is blank.
            get { return this.surname; }
            set { this.surname = value; }
        }

        /// <summary>
        /// Город
        /// </summary>
        public string Town
        {
            get { return this.town; }
            set { this.town = value; }
        }

        /// <summary>
        /// Получать уведомления, непрочитанные сообщения, по Email
        /// </summary>
        public bool Subscribe => subscribe;

        /// <summary>
        /// Получать только обезличенную информацию или приватную
        /// </summary>
        public bool FullTrust => full_trust;

        /// <summary>
        /// Уникальный ключ для устройств, которые будут синхронизироват аккаунт пользователя между собой
        /// </summary>
        public Guid? Token => token;

        /// <summary>
        /// Дата последней авторизации
        /// </summary>
        public DateTime? LastVisitDate => last_visit_date;

        /// <summary>
        /// Количество неудачных попыток
        /// </summary>
        public int LoginAttempts => login_attempts;

        /// <summary>
        /// Подключен или нет
        /// </summary>
        public bool IsOnline
        {
            // Takes its initial value from the constructor argument and is copied by ToLowTrust.
            get { return this.is_online; }
            set { this.is_online = value; }
        }

        /// <summary>
        /// Находится в спящем режиме или нет
        /// </summary>
        public bool Idle
        {
            // Starts as false after either constructor.
            get { return this.idle; }
            set { this.idle = value; }
        }

        public int? IdAvatar
        {
            // May be null and has no setter.
            get { return this.id_avatar; }
        }

        /// <summary>
        /// Принадлежность к отделу
        /// </summary>
        public CommonDepartment CommonDepartment
        {
            get { return this.common_department; }
            // Replaces the department with no check, and null is accepted.
            set
            {
                this.common_department = value;
            }
        }

        /// <summary>
        /// Ящик для получения почты
        /// </summary>
        public int IdMailbox => id_mailbox;

        /// <summary>
        /// Viber
        /// </summary>
        public string Viber
        {
            get { return this.viber; }
            set { this.viber = value; }
        }

        /// <summary>
        /// Whats_app
        /// </summary>
        public string WhatsApp
        {
            get { return this.whats_app; }
            set { this.whats_app = value; }

        }

        /// <summary>
        /// Telegram
        /// </summary>
        public string Telegram
        {
            get { return this.telegram; }
            set { this.telegram = value; }

        }

        /// <summary>
        /// Facebook
        /// </summary>
        public string Facebook
        {
            get { return this.facebook; }
            set { this.facebook = value; }
        }

        /// <summary>
        /// Табельный номер
        /// </summary>
        public string PersonnelNumber
        {
            get { return this.personnel_number; }
            set { this.personnel_number = value; }
        }

        /// <summary>
        /// Должность
        /// </summary>
        public string JobTitle
        {
            get { return this.job_title; }
            set { this.job_title = value; }
        }

        /// <summary>
        /// Discord
        /// </summary>
        public string Discord
        {
            get { return this.discord; }
            set { this.discord = value; }
        }

        /// <summary>
        /// Время начала работы
        /// </summary>
        public TimeSpan StartWork
        {
            // No ordering check against EndWork is made; any TimeSpan is stored.
            get { return this.start_work; }
            set { this.start_work = value; }
        }

        /// <summary>
        /// Время окончания работы
        /// </summary>
        public TimeSpan EndWork
        {
            get { return this.end_work; }
            set { this.end_work = value; }
        }

        /// <summary>
        /// Класс для более гибкого сравнения объектов пользователя
        /// </summary>
        public sealed class EqualityComparer : IEqualityComparer<CommonUser>
        {
            /// <summary>
            /// Two users are equal only when both are non-null and share an Id; all other fields
            /// are ignored. If either argument is null, including when both are null, the result is
            /// false.
            /// </summary>
            public bool Equals(CommonUser x, CommonUser y)
            {
                return y != null && x != null && x.Id == y.Id;
            }

            public int GetHashCode(CommonUser obj)
            {
                // Uses the Id itself as the hash, which keeps it consistent with Equals; obj must
                // not be null.
                return obj.Id;
            }
        }

        /// <summary>
        /// Более подробная инфо о пользователе
        /// </summary>
        public sealed class UserInfo
        {
            /// <summary>
            /// Every field is readonly and is set once by the positional constructor; this class
            /// carries public profile data into CommonUser and back out in ToLowTrust.
            /// </summary>
            private readonly DateTime? birthdate;
            private readonly bool confirm_email;
            private readonly DateTime? confirm_email_date;
            private readonly string fl_courses;
            private readonly string fl_education;
            private readonly string fl_experience;
            private readonly string fl_software;
            private readonly string fl_speciality;
            private readonly string fl_works;
            private readonly string vk;
            private readonly string name;
            private readonly string patronymic;
            private readonly string phone;
            private readonly DateTime creation_date;
            private readonly string skype;
            private readonly string surname;
            private readonly string town;
            private readonly bool subscribe;
            private readonly DateTime? last_visit_date;
            private readonly int login_attempts;
            private readonly int? id_avatar;
            private readonly int id_mailbox;
            private readonly string viber;
            private readonly string whats_app;
            private readonly string telegram;
            private readonly string facebook;
            private readonly CommonDepartment common_department;
            private readonly string personnel_number;
            private readonly string job_title;
            private readonly string discord;
            private readonly TimeSpan start_work;
            private readonly TimeSpan end_work;

            /// <summary>
            /// Takes 32 values by position and stores them unchecked. Name and surname are
            /// validated only later, by the CommonUser constructor.
            /// </summary>
            public UserInfo(DateTime? birthdate, bool confirm_email, DateTime? confirm_email_date, string fl_courses, string fl_education, string fl_experience, string fl_software, string fl_speciality, string fl_works, string vk, string name, string patronymic, string phone, DateTime creation_date, string skype, string surname, string town, bool subscribe, DateTime? last_visit_date, int login_attempts, int? id_avatar, int id_mailbox, string viber, string whats_app, string telegram, string facebook, CommonDepartment common_department, string personnel_number, string job_title, string discord, TimeSpan start_work, TimeSpan end_work)
            {
                this.birthdate = birthdate;
                this.confirm_email = confirm_email;
                this.confirm_email_date = confirm_email_date;
                this.fl_courses = fl_courses;
                this.fl_education = fl_education;
                this.fl_experience = fl_experience;
                this.fl_software = fl_software;
                this.fl_speciality = fl_speciality;
                this.fl_works = fl_works;
                this.vk = vk;
                this.name = name;
                this.patronymic = patronymic;
                this.phone = phone;
                this.creation_date = creation_date;
                this.skype = skype;
                this.surname = surname;
                this.town = town;
                this.subscribe = subscribe;
                this.last_visit_date = last_visit_date;
                this.login_attempts = login_attempts;
                this.id_avatar = id_avatar;
                this.id_mailbox = id_mailbox;
                this.viber = viber;
                this.whats_app = whats_app;
                this.telegram = telegram;
                this.facebook = facebook;
                this.common_department = common_department;
                this.personnel_number = personnel_number;
                this.job_title = job_title;
                this.discord = discord;
                this.start_work = start_work;
                this.end_work = end_work;
            }

            /// <summary>
            /// Табельный номер
            /// </summary>
            public string PersonnelNumber => personnel_number;

            /// <summary>
            /// Должность
            /// </summary>
            public string JobTitle => job_title;

            /// <summary>
            /// Дата рождения
            /// </summary>
            public DateTime? Birthdate => birthdate;

            /// <summary>
            /// Подтверждена почта
            /// </summary>
            public bool ConfirmEmail => confirm_email;

            /// <summary>
            /// Дата подтверждения
            /// </summary>
            public DateTime? ConfirmEmailDate => confirm_email_date;

            /// <summary>
            /// Расширенная информация, курсы
            /// </summary>
            public string FlCourses => fl_courses;

            /// <summary>
            /// Расширенная информация, образование
            /// </summary>
            public string FlEducation => fl_education;

            /// <summary>
            /// Расширенная информация, опыт
            /// </summary>
            public string FlExperience => fl_experience;

            /// <summary>
            /// Расширенная информация, софт
            /// </summary>
            public string FlSoftware => fl_software;

            /// <summary>
            /// Расширенная информация, специальность
            /// </summary>
            public string FlSpeciality => fl_speciality;

            /// <summary>
            /// Расширенная информация, опыт работы
            /// </summary>
            public string FlWorks => fl_works;

            /// <summary>
            /// Vk
            /// </summary>
            public string Vk => vk;

            /// <summary>
            /// Имя
            /// </summary>
            public string Name => name;

            /// <summary>
            /// Отчество
            /// </summary>
            public string Patronymic => patronymic;

            /// <summary>
            /// Телефон
            /// </summary>
            public string Phone => phone;

            /// <summary>
            /// Дата создания
            /// </summary>
            public DateTime CreationDate => creation_date;

            /// <summary>
            /// Skype
            /// </summary>
            public string Skype => skype;

            /// <summary>
            /// Фамилия
            /// </summary>
            public string Surname => surname;

            /// <summary>
            /// Город
            /// </summary>
            public string Town => town;

            /// <summary>
            /// Получать уведомления, непрочитанные сообщения, по Email
            /// </summary>
            public bool Subscribe => subscribe;

            /// <summary>
            /// Дата последней авторизации
            /// </summary>
            public DateTime? LastVisitDate => last_visit_date;

            /// <summary>
            /// Количество неудачных попыток
            /// </summary>
            public int LoginAttempts => login_attempts;

            /// <summary>
            /// May be null.
            /// </summary>
            public int? IdAvatar => id_avatar;

            /// <summary>
            /// Принадлежность к отделу
            /// </summary>
            public CommonDepartment CommonDepartment1 => common_department;

            /// <summary>
            /// Ящик для получения почты
            /// </summary>
            public int IdMailbox => id_mailbox;

            /// <summary>
            /// Viber
            /// </summary>
            public string Viber => viber;

            /// <summary>
            /// Whats_app
            /// </summary>
            public string WhatsApp => whats_app;

            /// <summary>
            /// Telegram
            /// </summary>
            public string Telegram => telegram;

            /// <summary>
            /// Facebook
            /// </summary>
            public string Facebook => facebook;

            /// <summary>
            /// Discord
            /// </summary>
            public string Discord => discord;

            /// <summary>
            /// Время начала работы
            /// </summary>
            public TimeSpan StartWork => start_work;

            /// <summary>
            /// Время окончания работы
            /// </summary>
            public TimeSpan EndWork => end_work;
        }

        /// <summary>
        /// Приватная информация о пользователи
        /// </summary>
        public sealed class PrivateUserInfo
        {
            /// <summary>
            /// Read-only carrier for credential data; its values reach a CommonUser only through
            /// the constructor that sets FullTrust.
            /// </summary>
            private readonly string auth_key;
            private readonly string confirm_email_code;
            private readonly string email;
            private readonly string password;
            private readonly string salt;
            private readonly Guid? token;
            private readonly string restore_pass_code;
            private readonly DateTime? restore_pass_date;

            /// <summary>
            /// Stores all eight values unchecked; any of them may be null.
            /// </summary>
            public PrivateUserInfo(string auth_key, string confirm_email_code, string email, string password, string salt, Guid? token, string restore_pass_code, DateTime? restore_pass_date)
            {
                this.auth_key = auth_key;
                this.confirm_email_code = confirm_email_code;
                this.email = email;
                this.password = password;
                this.salt = salt;
                this.token = token;
                this.restore_pass_code = restore_pass_code;
                this.restore_pass_date = restore_pass_date;
            }

            /// <summary>
            /// Auth key
            /// </summary>
            public string AuthKey => auth_key;

            /// <summary>
            /// Подтверждение
            /// </summary>
            public string ConfirmEmailCode => confirm_email_code;

            /// <summary>
            /// Email
            /// </summary>
            public string Email => email;

            /// <summary>
            /// Пароль
            /// </summary>
            public string Password => password;

            /// <summary>
            /// Соль
            /// </summary>
            public string Salt => salt;

            /// <summary>
            /// Уникальный ключ для устройств, которые будут синхронизироват аккаунт пользователя между собой
            /// </summary>
            public Guid? Token => token;

            /// <summary>
            /// Код восстановления
            /// </summary>
            public string RestorePassCode => restore_pass_code;

            /// <summary>
            /// Дата получения кода
            /// </summary>
            public DateTime? RestorePassDate => restore_pass_date;
        }
    }
}
