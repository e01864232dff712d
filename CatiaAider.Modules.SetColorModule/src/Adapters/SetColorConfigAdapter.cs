using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CatiaAider.Domain.Common;
using CatiaAider.Domain.Dtos;

namespace CatiaAider.Modules.SetColorModule.Adapters
{
    /// <summary>
    /// The colour page's stored settings, one SetColorConfigModel row each: the ten presets (Row1…Row10)
    /// and the colour-by-hole-diameter table, kept as JSON in the ColorHex of its row.
    /// </summary>
    public class SetColorConfigAdapter : IEnumerable<SetColorConfigModelDto>
    {
        public const string HoleDiameterColorConfigName = "HoleDiameterColorConfigs";

        private static readonly string[] DefaultColors =
        {
            "#FF0000", "#00FF00", "#0000FF", "#FFFF00", "#FF00FF",
            "#00FFFF", "#FFA500", "#800080", "#808080", "#FFFFFF"
        };

        private readonly List<SetColorConfigModelDto> _items;

        public SetColorConfigAdapter()
        {
            _items = System.Enum.GetValues<MyColorDialogResult.Row>()
                           .Select(row => new SetColorConfigModelDto(row.ToString(), DefaultColors[(int)row - 1], $"颜色{(int)row}"))
                           .ToList();
            _items.Add(new SetColorConfigModelDto(HoleDiameterColorConfigName, null, null));
        }

        /// <summary>The setting of that name (a preset's row name), or null.</summary>
        public SetColorConfigModelDto this[string name] => _items.FirstOrDefault(e => e.Name == name);

        /// <summary>The rows of the colour-by-hole-diameter table as JSON; null until some are kept.</summary>
        public string HoleDiameterColorConfigJson
        {
            get => this[HoleDiameterColorConfigName].ColorHex;
            set => this[HoleDiameterColorConfigName].ColorHex = value;
        }

        /// <summary>
        /// Takes over a stored setting (its key and values) into the one of the same name; the stored
        /// one is returned, or null when no setting has its name.
        /// </summary>
        public SetColorConfigModelDto UpdateProperty(SetColorConfigModelDto stored)
        {
            var item = stored == null ? null : this[stored.Name];
            if (item == null) return null;
            item.SN = stored.SN;
            item.ButtonContent = stored.ButtonContent;
            item.ColorHex = stored.ColorHex;
            return item;
        }

        public IEnumerator<SetColorConfigModelDto> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
