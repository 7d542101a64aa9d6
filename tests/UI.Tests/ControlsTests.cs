/*
 * Tests controls, converters and translation on the UI host. It covers in-memory search filtering
 * of a loaded list, ItemsControl building children from a template up to a limit, each converter's
 * rule on sample values, and BaseTranslateExtension's lookup with a fallback to the key.
 * Conversions supplies the converter cases as MemberData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Rendara.ControlsNuGet.Controls;
using Rendara.XamarinConverters;
using Rendara.XamarinResources.Translate;
using Xamarin.Forms;
using Xunit;

namespace UI.Tests
{
    public class ControlsTests
    {
        [Fact]
        public void LightListFiltersItsLoadedItemsInMemory()
        {
            UiHost.Run(async () =>
            {
                var list = new ListVM();
                var busy = new List<bool>();
                list.PropertyChanged += (s, e) => { if (e.PropertyName == "Busy") busy.Add(list.Busy); };
                await list.InitAsync(null);
                // Busy is on while the items load (the views bind their activity indicator to it).
                Assert.Equal(new[] { true, false }, busy.Distinct());
                // Filtering is a case-insensitive substring match, so "an" keeps Ana, Juan and
                // Mariana.
                list.SearchText = "an";
                Assert.Equal(new[] { "Ana", "Juan", "Mariana" }, list.Items.Select(i => i.DisplayValue));
                list.SearchText = "mar";
                Assert.Equal(new[] { "Mariana" }, list.Items.Select(i => i.DisplayValue));
                // Widening the text brings filtered rows back.
                list.SearchText = "a";
                // All three items return after narrowing to "mar", so each change filters the full
                // loaded list rather than the last result.
                Assert.Equal(3, list.Items.Count);
            });
        }

        [Fact]
        public void ItemsControlMakesOneChildPerItemUpToMaxItems()
        {
            UiHost.Run(() =>
            {
                // Nine items against MaxItems 7 show the limit: only 1 to 7 become labels.
                var items = new ObservableCollection<int>(Enumerable.Range(1, 9));
                var control = new ItemsControl
                {
                    MaxItems = 7,
                    ItemsLayout = new DataTemplate(() => new StackLayout { Orientation = StackOrientation.Horizontal }),
                    ItemTemplate = new DataTemplate(() =>
                    {
                        var label = new Label();
                        label.SetBinding(Label.TextProperty, ".");
                        return label;
                    }),
                    ItemsSource = items,
                };
                // The ItemsLayout template supplies the host layout that becomes Content.
                var host = Assert.IsType<StackLayout>(control.Content);
                Assert.Equal(StackOrientation.Horizontal, host.Orientation);
                Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7" }, host.Children.Cast<Label>().Select(l => l.Text));

                // Changes to the observable source rebuild the children, leaving one label for 42.
                items.Clear();
                items.Add(42);
                Assert.Equal("42", ((Label)host.Children.Single()).Text);
                // The body has no awaits, so a completed task satisfies the delegate.
                return Task.CompletedTask;
            });
        }

        public static IEnumerable<object[]> Conversions()
        {
            var date = new DateTime(2024, 3, 5, 8, 30, 0);
            yield return new object[] { new DateTimeToDateTimeOffsetConverter(), date, new DateTimeOffset(date) };
            yield return new object[] { new DateTimeToTimeSpanConverter(), date, new TimeSpan(8, 30, 0) };
            yield return new object[] { new DecimalConverter(), 1.5m, "1.5" };
            yield return new object[] { new InverseBooleanConverter(), true, false };
            // Opacity is 0 for true and 1 for false.
            yield return new object[] { new InverseBoolToOpacityConverter(), true, 0d };
            yield return new object[] { new InverseBoolToOpacityConverter(), false, 1d };
            // A non-empty list gives true and null gives false; the inverse converter gives true
            // for an empty list.
            yield return new object[] { new CollectionToBoolConverter(), new List<int> { 1 }, true };
            yield return new object[] { new CollectionToBoolConverter(), null, false };
            yield return new object[] { new InverseCollectionToBoolConverter(), new List<int>(), true };
            yield return new object[] { new EntitySelectedConverter(), new object(), true };
            yield return new object[] { new EntitySelectedConverter(), null, false };
        }

        [Theory]
        [MemberData(nameof(Conversions))]
        public void ConvertersApplyTheirRule(IValueConverter converter, object value, object expected)
        {
            // Only the value varies between cases; the target type, parameter and culture are the
            // same for every case.
            Assert.Equal(expected, converter.Convert(value, typeof(object), null, CultureInfo.InvariantCulture));
        }

        class Translate : BaseTranslateExtension
        {
            /// <summary>
            /// Texts come from the UI.Tests.Textos resource in this test assembly and are read with
            /// the invariant culture.
            /// </summary>
            public override string GetResourceId() => "UI.Tests.Textos";
            public override CultureInfo GetCultureInfo() => CultureInfo.InvariantCulture;
            public override Assembly GetAssembly() => typeof(Translate).Assembly;
        }

        [Theory]
        [InlineData("Aceptar", "Aceptar ya")]
        [InlineData("NoExiste", "NoExiste")]
        public void TranslateGivesTheTextOfTheKey(string key, string expected)
        {
            // A known key gives its text and a missing key comes back unchanged; ProvideValue is
            // called with no service provider.
            Assert.Equal(expected, new Translate { Text = key }.ProvideValue(null));
        }
    }
}
