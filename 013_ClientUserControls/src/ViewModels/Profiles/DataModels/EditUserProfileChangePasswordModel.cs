/*
 * Holds a new password and its repeat for a profile edit form. Each value is validated through the
 * base class whenever it changes, and a combined HasError flag is exposed. Equality and hashing
 * are value-based over the two stored strings, so two instances holding the same input compare
 * equal.
 */
namespace ClientUserControls.ViewModels.Profiles.DataModels;

using System;
using ClientExtensions.AbstractClasses;
using System.ComponentModel.DataAnnotations;

public class EditUserProfileChangePasswordModel: BindableValidableBase, IEquatable<EditUserProfileChangePasswordModel>
{
    #region For binding

    private string password;
    private string repeat_password;

    /// <summary>
    /// Length rule: a 7-character value fails, while lengths from 8 through 128 pass.
    /// </summary>
    [StringLength(128, MinimumLength = 8, ErrorMessage = "Длина пароля должна быть от 8 до 128 символов")]
    public string Password
    {
        get => this.password;
        set
        {
            if (this.password == value) return;
            
            this.password = value;
            this.RaisePropertyChanged();
            // The validation task is discarded, so the setter returns without waiting for
            // validation to finish.
            _ = this.ValidateAsync(password);
        }
    }
    
    [Compare(nameof(Password), ErrorMessage = "Пароли не совпадают")]
    public string RepeatPassword
    {
        get => this.repeat_password;
        set
        {
            if (this.repeat_password == value) return;
            
            this.repeat_password = value;
            this.RaisePropertyChanged();
            _ = this.ValidateAsync(repeat_password);
        }
    }
    
    /// <summary>
    /// True if the base class recorded errors, the two entries differ, or the password is null,
    /// empty or whitespace. For example, "abcdefgh" entered twice with no recorded errors gives
    /// false, but "abcdefgh" and "abcdefgx" give true through HasPasswordErrors.
    /// </summary>
    public bool HasError => base.HasErrors || this.HasPasswordErrors() || this.IsPasswordBlank();
    #endregion

    #region Private methods

    /// <summary>
    /// В случае совпадения паролей -> false, иначе true;
    /// </summary>
    private bool HasPasswordErrors()
    {
        return this.Password != this.RepeatPassword;
    }

    private bool IsPasswordBlank()
    {
        return string.IsNullOrWhiteSpace(this.Password);
    }
    #endregion

    #region Operators

    public bool Equals(EditUserProfileChangePasswordModel other)
    {
        if (ReferenceEquals(null, other)) 
            return false;

        if (ReferenceEquals(this, other)) 
            return true;

        return password == other.password 
               && repeat_password == other.repeat_password;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;

        // Requires the exact same runtime type, so a subclass instance never equals a base
        // instance even when the fields match.
        return obj.GetType() == this.GetType() && Equals((EditUserProfileChangePasswordModel) obj);
    }

    public override int GetHashCode()
    {
        // Null strings hash as 0, so two null fields give a hash of 0. The first hash is
        // multiplied by 397 before the xor, so swapping the two values usually changes the result.
        return ((this.password != null ? this.password.GetHashCode() : 0) * 397) ^ (this.repeat_password != null ? this.repeat_password.GetHashCode() : 0);
    }

    public static bool operator ==(EditUserProfileChangePasswordModel left, EditUserProfileChangePasswordModel right)
    {
        // The static object.Equals handles null on either side before calling the overridden
        // Equals, so two null operands compare equal and one null operand compares unequal.
        return Equals(left, right);
    }

    public static bool operator !=(EditUserProfileChangePasswordModel left, EditUserProfileChangePasswordModel right)
    {
        return !Equals(left, right);
    }
    #endregion
}
