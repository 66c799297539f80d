/*
 * Avatar content type that adds nothing of its own and hands its id and raw byte body straight to
 * the BaseContent constructor.
 */
using System;
using Extensions.AbstractClasses;

namespace Extensions.CommonTypes.GeneralType
{
    [Serializable]
    public sealed class CommonAvatar : BaseContent
    {
        public CommonAvatar(int id, byte[] body) : base(id, body)
        {
        }
    }
}
