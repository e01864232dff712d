namespace CatiaAider.Modules.DrawingModule.Models
{
   /// <summary>
   /// The values are FrameModel's size rows, 1 (A4) to 5 (A0); A4H and the VW frames have no size row.
   /// </summary>
   public enum FrameType
    {
        A0 = 5,
        A1 = 4,
        A2 = 3,
        A3 = 2,
        A4 = 1,
        A4H = 6,
        VWAssy = 7,
        VWPart = 8,
    }
}
