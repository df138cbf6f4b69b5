/*
 * Builds the cell shown for one report row: a ViewCell holding a StackLayout that pads a
 * three-column Grid of labels bound to Father_Name, T_Date and T_Amount. LoadDataTemplate lays out
 * the columns and asks CreateLabel for each label, and CreateLabel gets its font from
 * FindFontFamily. Each call builds new views, so rows never share label or grid objects.
 */
#pragma warning disable 1591

namespace XamarinTordaRioApp.Views.ContentViews.Reports {
    
    
        public partial class ReportResultPage : global::Xamarin.Forms.ContentPage {
            
            private sealed partial class ReportRowTemplate {
                internal object[] parentValues;

                internal object LoadDataTemplate() {
                    var grid = new global::Xamarin.Forms.Grid {
                        VerticalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand,
                        HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand
                    };
                    // The star column takes whatever width the two 75-unit columns leave, e.g. a
                    // 360-wide row gives the name 360 − 150 = 210.
                    grid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(1, global::Xamarin.Forms.GridUnitType.Star) });
                    grid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(75) });
                    grid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(75) });

                    // The column indexes 0, 1 and 2 must follow the order of the definitions
                    // above; only the name label is padded on its left too.
                    grid.Children.Add(CreateLabel("Father_Name", 0, new global::Xamarin.Forms.Thickness(2, 0, 2, 0)));
                    grid.Children.Add(CreateLabel("T_Date", 1, new global::Xamarin.Forms.Thickness(0, 0, 2, 0)));
                    grid.Children.Add(CreateLabel("T_Amount", 2, new global::Xamarin.Forms.Thickness(0, 0, 2, 0)));

                    var stackLayout = new global::Xamarin.Forms.StackLayout {
                        // The 6 units above and below separate rows, since the grid itself has no
                        // padding.
                        Padding = new global::Xamarin.Forms.Thickness(0, 6, 0, 6)
                    };
                    stackLayout.Children.Add(grid);

                    return new global::Xamarin.Forms.ViewCell {
                        View = stackLayout
                    };
                }

                /// <summary>
                /// The binding carries only a path, so it resolves against the cell's
                /// BindingContext.
                /// </summary>
                private global::Xamarin.Forms.Label CreateLabel(string bindingPath, int column, global::Xamarin.Forms.Thickness padding) {
                    var label = new global::Xamarin.Forms.Label {
                        HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Start,
                        FontFamily = FindFontFamily("FontRegular"),
                        FontSize = 11,
                        Padding = padding
                    };
                    label.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding(bindingPath));
                    global::Xamarin.Forms.Grid.SetColumn(label, column);
                    return label;
                }

                /// <summary>
                /// Searches parentValues in order, then the current Application, returning the
                /// first match. It returns null if the key is absent or its value is not a string,
                /// which leaves the label on the default font.
                /// </summary>
                private string FindFontFamily(string key) {
                    object value;
                    if (parentValues != null) {
                        foreach (var parent in parentValues) {
                            global::Xamarin.Forms.ResourceDictionary resources = null;
                            // Parents that are neither a VisualElement nor an Application are
                            // passed over.
                            if (parent is global::Xamarin.Forms.VisualElement element)
                                resources = element.Resources;
                            else if (parent is global::Xamarin.Forms.Application application)
                                resources = application.Resources;
                            if (resources != null && resources.TryGetValue(key, out value))
                                return value as string;
                        }
                    }
                    // Reached when no parent resource holds the key.
                    var current = global::Xamarin.Forms.Application.Current;
                    if (current != null && current.Resources != null && current.Resources.TryGetValue(key, out value))
                        return value as string;
                    return null;
                }
            }
        }
}

#pragma warning restore 1591
