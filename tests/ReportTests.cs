using System.Collections.Generic;
using System.Drawing;
using LicenceReportSorting;
using Xunit;
using Comparer = LicenceReportSorting.LicenceReportSorter.LicenceRowComparer;

namespace miroTor.Tests
{
    public class ReportTests
    {
        private static LicReportRow Row(string product, string version, string activation, int id = 0)
        {
            return new LicReportRow { Product = product, Version = version, Activation = activation, ProductId = id };
        }

        [Fact]
        public void RowsSortByTheirCriteriaInOrder()
        {
            // Product and version criteria need no families, so an empty map is enough.
            Comparer comparer = new Comparer(new Dictionary<int, ProductFamily>());
            comparer.AddCriterion(new Comparer.SortCriterion(Comparer.ReportSection.Product, Comparer.ReportDirection.Ascending));
            comparer.AddCriterion(new Comparer.SortCriterion(Comparer.ReportSection.Version, Comparer.ReportDirection.Descending));
            List<LicReportRow> rows = new List<LicReportRow> { Row("B", "1", null), Row("A", "1", null), Row("A", "2", null), Row(null, "9", null) };
            rows.Sort(comparer);
            // Criteria apply in the order added. A null product sorts first ascending, and the two
            // A rows tie on product, so version descending puts A2 before A1.
            Assert.Equal(new[] { null, "A2", "A1", "B1" }, rows.ConvertAll(r => r.Product == null ? null : r.Product + r.Version).ToArray());
        }

        [Fact]
        public void SummaryReportShowsItsRows()
        {
            // Only the two members set below hold values; no constructor runs.
            LicenseReports.LicenseReportStore store = (LicenseReports.LicenseReportStore)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(LicenseReports.LicenseReportStore));
            store.ProductStore = new LicenceReportSorter();
            store.LicenseReports = new LicReports();
            LicReport summary = new LicReport { Name = Reports2.ReportNames.ActivationsSummary, Rows = new List<LicReportRow> { Row("B", "1", null), Row("A", "2", null) } };
            store.LicenseReports.Reports.Add(summary);

            LicenseReportViews.ActivationsSummaryView view = new LicenseReportViews.ActivationsSummaryView(true, "summary");
            view.SetReportData(store);
            view.PrepareReport();
            Assert.Equal(2, view.ReportGrid.Rows.Count);
            // The first cell of the first row holds 1. The grid keeps the report's own order: its
            // second row is tagged with the second source row, not re-sorted.
            Assert.Equal(1, view.ReportGrid.Rows[0].Cells[0].Value);
            Assert.Same(summary.Rows[1], view.ReportGrid.Rows[1].Tag);
            // A grid exactly as wide as its gradient paints the gradient alone.
            view.ReportGrid.ClientSize = new Size(300, 200);
            // The test passes if drawing does not throw; the bitmap's pixels are not checked.
            using (Bitmap bitmap = new Bitmap(400, 300))
                view.ReportGrid.DrawToBitmap(bitmap, new Rectangle(0, 0, 400, 300));
        }

        [Fact]
        public void DatesAndFamiliesSortByValue()
        {
            Comparer byDate = new Comparer(new Dictionary<int, ProductFamily>());
            byDate.AddCriterion(new Comparer.SortCriterion(Comparer.ReportSection.Activation, Comparer.ReportDirection.Ascending));
            // Dates compare as dates, and an empty date comes first.
            Assert.True(byDate.Compare(Row("A", "1", "02/01/2024"), Row("A", "1", "12/31/2023")) > 0);
            Assert.True(byDate.Compare(Row("A", "1", ""), Row("A", "1", "01/01/2000")) < 0);

            Dictionary<int, ProductFamily> families = new Dictionary<int, ProductFamily>
            {
                { 1, new ProductFamily { FamilyStore = 1, EditionStore = 1 } },
                { 2, new ProductFamily { FamilyStore = 1, EditionStore = 2 } },
                { 3, new ProductFamily { FamilyStore = 2, EditionStore = 0 } },
            };
            // Ids 1 and 2 share family 1 with editions 1 and 2; id 3 is family 2.
            Comparer byFamily = new Comparer(families);
            byFamily.AddCriterion(new Comparer.SortCriterion(Comparer.ReportSection.ProductFamily, Comparer.ReportDirection.Ascending));
            // Family 1 comes before family 2 ascending.
            Assert.True(byFamily.Compare(Row("A", "1", null, 1), Row("A", "1", null, 3)) < 0);
            // Within a family the higher edition comes first.
            Assert.True(byFamily.Compare(Row("A", "1", null, 2), Row("A", "1", null, 1)) < 0);
            // A row without a family leaves the decision to the next criterion.
            Assert.Equal(0, byFamily.Compare(Row("A", "1", null, 1), Row("A", "1", null, 99)));
        }

        [Fact]
        public void ProductSummaryRefusesAReleaseWithoutVersionAndWritesItsFlag()
        {
            // Section and key names are hidden strings, stood in for by their ids.
            string path = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(path, "[26198]\n1200=Release\n");
            Licensing3.LicenseManager2 summary = new Licensing3.LicenseManager2();
            Assert.False(summary.TryLoad(path));
            // A release entry without a version fails to load with error code 2.
            Assert.Equal(2, summary.ErrorCode);
            // Save still writes to the path of the failed load, and adds the flag checked below.
            summary.Save();
            Assert.Contains("26594=26610", System.IO.File.ReadAllText(path));
            System.IO.File.Delete(path);
        }
    }
}
