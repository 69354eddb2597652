/*
 * Checks that ExifHelper reads an orientation that TagLib wrote into a generated JPEG, and gives 0
 * for a missing file. It also checks that RandomGenerator returns every index once.
 */
using System.IO;
using System.Linq;
using PhotoFrameSample;
using PlanReader;
using Xunit;

public class SlideShowAndShuffleTests
{
    [Fact]
    public void ExifOrientationIsReadForRotation()
    {
        string folder = TestFiles.NewFolder();
        string file = TestFiles.Jpeg(folder, "photo.jpg");
        TagLib.File jpeg = TagLib.File.Create(file);
        ((TagLib.IFD.IFDTag)jpeg.GetTag(TagLib.TagTypes.TiffIFD, true)).Orientation = TagLib.Image.ImageOrientation.RightTop;
        jpeg.Save();

        // RightTop reads back as 6, and a missing file gives 0 rather than an exception.
        Assert.Equal(6, ExifHelper.GetExifOrientation(file));
        Assert.Equal(0, ExifHelper.GetExifOrientation(Path.Combine(folder, "gone.jpg")));
    }

    [Fact]
    public void ShuffleHoldsEachIndexOnceInSomeNewOrder()
    {
        // Once sorted, the fifty shuffled indexes are exactly 0 to 49, each one once.
        Assert.Equal(Enumerable.Range(0, 50), new RandomGenerator(50).RandomNumber.OrderBy(i => i));

        // Twenty orders of ten that all stay in place would mean no shuffle at all.
        Assert.Contains(Enumerable.Range(0, 20), _ => !new RandomGenerator(10).RandomNumber.SequenceEqual(Enumerable.Range(0, 10)));
    }
}
