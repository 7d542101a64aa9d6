/*
 * A Picker that lists an enum's member names and keeps a typed, two-way bindable SelectedItem in
 * step with SelectedIndex. An index change parses the chosen name back to T, and an item change
 * looks up that name's index. Each direction triggers the other, which settles once both values
 * agree. T is only constrained to struct, and Enum.GetValues throws for a non-enum T.
 */
using System;
using Xamarin.Forms;

namespace Rendara.ControlsNuGet.Controls
{
    public class EnumPicker<T> : Picker where T : struct
    {
        /// <summary>
        /// This hides Picker.SelectedItemProperty; its default is the enum's zero value.
        /// </summary>
        public new static BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(T), typeof(EnumPicker<T>), default(T), BindingMode.TwoWay, null, OnSelectedItemChanged);


        public EnumPicker()
        {
            SelectedIndexChanged += OnSelectedIndexChanged;

            foreach (var item in Enum.GetValues(typeof(T)))
            {
                Items.Add(item.ToString());
            }
            // If zero is not a named member, IndexOf returns -1 and nothing is selected.
            SelectIndex(this.SelectedItem);
        }
        public new T SelectedItem
        {
            get => (T)GetValue(SelectedItemProperty);
            set
            {
                SetValue(SelectedItemProperty, value);
                SelectIndex(value);
            }
        }

        void OnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            SelectItem();
        }

        void SelectItem()
        {
            // An out-of-range index, including -1 for no selection, maps back to default(T).
            if (SelectedIndex < 0 || SelectedIndex > (Items.Count - 1))
            {
                SelectedItem = default(T);
                return;
            }

            SelectedItem = (T)Enum.Parse(typeof(T), Items[SelectedIndex]);
        }

        void SelectIndex(T value)
        {
            // A value whose ToString is not among the listed names, such as a flags combination,
            // gives -1.
            SelectedIndex = Items.IndexOf(value.ToString());
        }

        static void OnSelectedItemChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var c = bindable as EnumPicker<T>;
            if (newvalue != null)
            {
                c.SelectIndex((T)newvalue);
            }
        }
    }
}
