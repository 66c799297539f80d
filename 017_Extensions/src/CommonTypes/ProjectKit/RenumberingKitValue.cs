/*
 * One entry of a renumbering: the item IdKit gets the new Index, and EType says whether IdKit
 * names a separator or a kit.
 */
using System;
namespace Extensions.CommonTypes.ProjectKit {
    [Serializable]
    public sealed class RenumberingKitValue {
        private readonly EType type;
        private readonly int id_kit;
        private readonly ushort index;

        public RenumberingKitValue(EType type, int id_kit, ushort index) {
            this.type = type;
            this.id_kit = id_kit;
            this.index = index;
        }

        public EType Type => type;
        public int IdKit => id_kit;
        public ushort Index => index;

        public override string ToString() => $"{nameof(type)}: {type}, {nameof(id_kit)}: {id_kit}, {nameof(index)}: {index}";

        [Serializable]
        public enum EType {
            Separator = 0,
            Kit = 1
        }
    }
}
