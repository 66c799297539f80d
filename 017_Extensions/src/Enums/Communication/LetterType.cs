namespace Extensions.Enums.Communication
{
    /// <summary>
    /// Kind of a letter as the compose form names it; the number is the one CommonLetter.LType
    /// gives the same kind (an internal letter between users is an ordinary letter).
    /// </summary>
    public enum LetterType
    {
        Внутренний = 0x1
    }
}
