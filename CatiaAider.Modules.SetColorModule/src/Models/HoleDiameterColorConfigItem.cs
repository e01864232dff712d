using Prism.Mvvm;

namespace CatiaAider.Modules.SetColorModule.Models
{
    /// <summary>A row of the colour-by-hole-diameter table: holes of this diameter drilled in the positive or the reverse direction.</summary>
    public class HoleDiameterColorConfigItem : BindableBase
    {
        private double diameter;
        private string positiveHex;
        private string reverseHex;

        public double Diameter
        {
            get => diameter;
            set => SetProperty(ref diameter, value);
        }

        public string PositiveHex
        {
            get => positiveHex;
            set => SetProperty(ref positiveHex, value);
        }

        public string ReverseHex
        {
            get => reverseHex;
            set => SetProperty(ref reverseHex, value);
        }
    }
}
