/*
 * The four operations a host uses to drive the vector chart control: load vectors, set the grid
 * style, set parameter text and save an image.
 */
namespace VectorControl
{
    using System.Collections.Generic;

    public interface ExportMethodes
    {
         void LoadVektors(List<VektorsData.Vektor> LoadedVektorsList);
         void SetkaSettings(PanelStyle.SetkaStyle Style);
         void DrawAddParameters(List<string> ParsList);
         void SaveBmp(string Path);
    }
}
