#pragma warning disable 105, 612, 714, 649, 8073, 168, 465
namespace CatiaAider.Modules.CreateHolesModule.Service
{
    public static class ModifyHoleImpl
    {
        /// <summary>
        /// The hole type is a plain string, so the compiler cannot catch a misspelled type.
        /// </summary>
        public static void ModifyHoleMain(string holeType, IHoleModifyContext viewModel)
        {
        }
    }
}
