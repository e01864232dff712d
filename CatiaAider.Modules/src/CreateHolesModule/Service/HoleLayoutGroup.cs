/*
 * Names the hole-set layouts; CreateHolesByEdgeAndFaceImpl maps each one to a row of pins and
 * holes and a button flag.
 */
namespace CatiaAider.Modules.CreateHolesModule.Service
{
    public static class HoleLayoutGroup
    {
        public const string PHP = "PHP";
        public const string SingleHole = "SingleHole";
        public const string HH = "HH";
        public const string HPHHPH = "HPHHPH";
        public const string PH_HP = "PH-HP";
        public const string Europ = "Europ";
    }
}
