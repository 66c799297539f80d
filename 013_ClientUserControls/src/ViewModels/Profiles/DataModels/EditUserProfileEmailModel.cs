/*
 * Holds an editable email address and confirmation code for a profile form, validates them on
 * change, and exposes flags that tell the view whether the email can be edited, is shown and is
 * linked. ProcessEmailOperations sets these flags from a mail status value by recognizing three
 * combinations of status values. Reading HasError also updates HasErrorNotify, so the notify flag
 * reflects the last time HasError was evaluated. Equality and hashing cover the email, the code
 * and the three state flags, but not the notify flag.
 */
namespace ClientUserControls.ViewModels.Profiles.DataModels;

using System;
using System.Linq;
using Extensions.Enums.BackEnd;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Helpers.Attributes;
using System.ComponentModel.DataAnnotations;
using Extensions;

public class EditUserProfileEmailModel: BindableValidableBase, IEquatable<EditUserProfileEmailModel>
{
    #region Not for binding

    private string email;
    private string email_code;
    private bool can_edit_email;
    private bool is_email_linked;
    private bool is_email_visible;
    private bool has_error_notify;
    #endregion

    #region For binding

    /// <summary>
    /// Three rules apply together: address format, at most 250 characters, and the
    /// NoRussianCharacters check.
    /// </summary>
    [EmailAddress(ErrorMessage = "Укажите правильный адрес электронной почты"), StringLength(250, ErrorMessage = "Длина электронной почты превышает допустимый размер"), NoRussianCharacters(ErrorMessage = "Русские символы запрещены в почте")]
    public string Email
    {
        get => this.email;
        set
        {
            // There is no equality guard here, so every assignment raises a change notification
            // and starts validation even when the value is the same.
            this.email = value;
            RaisePropertyChanged();
            _ = ValidateAsync(this.Email);
        }
    }
    
    public string EmailCode
    {
        get => this.email_code;
        set
        {
            if (this.email_code == value) return;

            this.email_code = value;
            RaisePropertyChanged();
            _ = ValidateAsync(this.EmailCode);
        }
    }

    public bool CanEditEmail
    {
        get => this.can_edit_email; 
        protected internal set
        {
            if (this.can_edit_email == value) return;

            this.can_edit_email = value; 
            RaisePropertyChanged();
        }
    }
    
    public bool IsEmailLinked
    {
        get => this.is_email_linked;
        protected internal set
        {
            if (this.is_email_linked == value) return; 
            
            this.is_email_linked = value;
            RaisePropertyChanged();
        }
    }
    
    public bool IsEmailVisible
    {
        get => this.is_email_visible;
        protected internal set
        {
            if (this.is_email_visible == value) return; 
            
            this.is_email_visible = value;
            RaisePropertyChanged();
        }
    }

    public bool HasErrorNotify
    {
        get => this.has_error_notify;
        private set
        {
            if (this.has_error_notify == value) return; 
            
            this.has_error_notify = value;
            RaisePropertyChanged();
        }
    }
    
    public bool HasError
    {
        get
        {
            // A null, empty or whitespace email counts as an error even when attribute validation
            // has recorded none.
            bool have_error = base.HasErrors || String.IsNullOrWhiteSpace(this.Email);
            // Reading HasError pushes its result into HasErrorNotify, which raises a notification
            // only when the result flips.
            this.HasErrorNotify = have_error;
            return have_error;
        }
    }
    #endregion

    #region Private methods

    protected internal void ProcessEmailOperations(string email, MailStatus mail_status)
    {
        // Null is rejected before any flag changes. The field is stored first, so it keeps the
        // argument when none of the combinations below matches.
        this.email = email ?? throw new ArgumentNullException(nameof(email));
        // The branches below test for individual status values in the collection extracted from
        // mail_status.
        var value = mail_status.ExtractEnums<MailStatus>(true);

        if (value.Contains(MailStatus.Visible) && value.Contains(MailStatus.Edit))
        {
            // Assigning through the property after the field already holds email still raises
            // notification and runs validation, because the Email setter does not compare values.
            this.Email = email;
            this.CanEditEmail = true;
            this.IsEmailVisible = true;
            this.IsEmailLinked = true;
        }
        else
        {
            if (value.Contains(MailStatus.Hide) && value.Contains(MailStatus.Edit))
            {
                // Writing the field bypasses the setter, so Email is cleared without a change
                // notification or validation while editing stays enabled.
                this.email = String.Empty;
                this.CanEditEmail = true;
                this.IsEmailVisible = true;
                this.IsEmailLinked = false;
            }
            else
            {
                // Visible together with ReadOnly shows the linked email without allowing edits.
                // Any other combination leaves all three flags at their previous values.
                if (value.Contains(MailStatus.Visible) && value.Contains(MailStatus.ReadOnly))
                {
                    this.Email = email;
                    this.CanEditEmail = false;
                    this.IsEmailVisible = true;
                    this.IsEmailLinked = true;
                }
            }
        }
    }
    #endregion

    #region Operators

    public bool Equals(EditUserProfileEmailModel other)
    {
        if (ReferenceEquals(null, other)) 
            return false;

        if (ReferenceEquals(this, other)) 
            return true;

        // has_error_notify is left out because it is set only from the HasError getter.
        return email == other.email 
               && email_code == other.email_code 
               && can_edit_email == other.can_edit_email 
               && is_email_linked == other.is_email_linked 
               && is_email_visible == other.is_email_visible;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;

        return obj.GetType() == this.GetType() && Equals((EditUserProfileEmailModel) obj);
    }

    public override int GetHashCode()
    {
        int hash_code = (this.email != null ? this.email.GetHashCode() : 0);
        // Each step multiplies the running hash by 397 before xoring in the next field, so the
        // order of the fields affects the result.
        hash_code = (hash_code * 397) ^ (this.email_code != null ? this.email_code.GetHashCode() : 0);
        hash_code = (hash_code * 397) ^ this.can_edit_email.GetHashCode();
        hash_code = (hash_code * 397) ^ this.is_email_linked.GetHashCode();
        hash_code = (hash_code * 397) ^ this.is_email_visible.GetHashCode();
        return hash_code;
    }

    public static bool operator ==(EditUserProfileEmailModel left, EditUserProfileEmailModel right)
    {
        return Equals(left, right);
    }

    public static bool operator !=(EditUserProfileEmailModel left, EditUserProfileEmailModel right)
    {
        return !Equals(left, right);
    }
    #endregion
}
