using System;
using System.Collections.Specialized;
using System.Windows;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;

namespace Desktop2.Helpers;

/// <summary>
/// Attached property Wlacz right-aligns the header and cells of numeric, date and "Stawka" columns
/// on a GridControl. Identifier columns and "LpAuto" are left as they are.
/// </summary>
public static class WyrownanieKolumn
{
    public static readonly DependencyProperty WlaczProperty = DependencyProperty.RegisterAttached("Wlacz",
        typeof(bool),
        typeof(WyrownanieKolumn),
        new PropertyMetadata(false, OnWlaczChanged));

    // Ochrona przed podwójnym podpięciem CollectionChanged handleru
    private static readonly DependencyProperty PodpietoProperty =
        DependencyProperty.RegisterAttached("Podpieto", typeof(bool), typeof(WyrownanieKolumn), new PropertyMetadata(false));

    // Kolumny identyfikujące — zostają zarovnané doleva
    // (porovnání je case-insensitive, viz StringComparison.OrdinalIgnoreCase)
    private static readonly string[] _identyfikatory =
    {
        "NIP", "Numer", "Symbol", "KodEAN", "PKWiU", "KSeF",
        "Indeks", "NrFaktury", "NrZamowienia", "NrDowodu", "NrNadawczy", "NrRejestracyjny"
    };

    // FieldName „Stawka” — vždy zarovnán doprava

    private const string PoleStawka = "Stawka";

    // ------------------------------------------------------------------ attached property

    public static bool GetWlacz(DependencyObject obj)
    {
        return (bool)obj.GetValue(WlaczProperty);
    }

    public static void SetWlacz(DependencyObject obj, bool value)
    {
        obj.SetValue(WlaczProperty, value);
    }

    // ------------------------------------------------------------------ handlery

    private static void OnWlaczChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not GridControl grid)
        {
            return;
        }

        if (!(bool)e.NewValue)
        {
            // Switching off only detaches Loaded. Alignment already applied stays, and the
            // CollectionChanged handler stays attached but checks Wlacz before acting.
            grid.Loaded -= OnGridLoaded;
            return;
        }

        grid.Loaded += OnGridLoaded;

        // Pokud grid už inicializován, spustíme ihned
        if (grid.IsLoaded)
        {
            Zastosuj(grid);
        }
    }

    private static void OnGridLoaded(object sender, RoutedEventArgs e)
    {
        Zastosuj((GridControl)sender);
    }

    private static void Zastosuj(GridControl grid)
    {
        try
        {
            foreach (GridColumn kolumna in grid.Columns)
            {
                ZastosujDoKolumny(kolumna);
            }

            // Podepneme bezpečnostní síť pro kolumny přidané po inicializaci
            PodepnijSiatkeBezpieczenstwa(grid);
        }
        catch
        {
            // Fail-soft: případné problémy se layoutem nelámou aplikaci.
        }
    }

    // ------------------------------------------------------------------ logika

    private static void ZastosujDoKolumny(ColumnBase kolumna)
    {
        // Anchor kolumna — vždy zarovnána doleva, nepřepsat
        if (string.Equals(kolumna.FieldName, "LpAuto", StringComparison.Ordinal))
        {
            return;
        }

        if (!CzyDoPrawej(kolumna))
        {
            return;
        }

        // Zarovnání hlavičky nastavíme vždy (layout, ne obsah buňky)
        kolumna.HorizontalHeaderContentAlignment = HorizontalAlignment.Right;

        // Vlastní CellTemplate řídí vykreslení buňky samo — nechat
        if (kolumna.CellTemplate != null)
        {
            // The header is still right-aligned even when the cell rendering is left to the
            // template.
            ZablokujSerializacje(kolumna);
            return;
        }

        // Pro editační nastavení jiné než TextEditSettings (popup editor…) nesahat na obsah buňky
        if (kolumna.EditSettings != null && kolumna.EditSettings is not TextEditSettings)
        {
            ZablokujSerializacje(kolumna);
            return;
        }

        // Zajistit TextEditSettings
        if (kolumna.EditSettings is not TextEditSettings textSettings)
        {
            // Only a column with no EditSettings at all gets a new TextEditSettings; other
            // settings types were returned above.
            textSettings = new TextEditSettings();
            kolumna.EditSettings = textSettings;
        }

        // Jen výchozí zarovnání přepnout doprava, explicitní volbu respektovat
        if (textSettings.HorizontalContentAlignment == EditSettingsHorizontalAlignment.Default)
        {
            textSettings.HorizontalContentAlignment = EditSettingsHorizontalAlignment.Right;
        }

        ZablokujSerializacje(kolumna);
    }

    private static bool CzyDoPrawej(ColumnBase kolumna)
    {
        string fieldName = kolumna.FieldName;
        if (string.IsNullOrEmpty(fieldName))
        {
            return false;
        }

        // Sloupce-identifikatory: vždy vlevo
        foreach (string id in _identyfikatory)
        {
            // This is a substring match, so any field name containing an identifier stays
            // left-aligned, for example "NumerPozycji". Identifiers are tested before Stawka and
            // the column type, so a numeric "NIP" column also stays left.
            if (fieldName.IndexOf(id, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return false;
            }
        }

        // Stawka (sazba DPH): vždy vpravo bez ohledu na FieldType
        if (fieldName.IndexOf(PoleStawka, StringComparison.OrdinalIgnoreCase) >= 0)
        {
            return true;
        }

        // Číselné a datumové typy sloupce: vpravo
        if (CzyTypLiczbowyLubData(kolumna.FieldType))
        {
            return true;
        }

        // Druhý fallback — maska v EditSettings (číslo / datum se zobrazuje maskou)
        if (kolumna.EditSettings is TextEditSettings textSettings)
        {
            // This is reached only when FieldType is not numeric or a date, for example a string
            // column shown through a numeric mask.
            if (textSettings.MaskType is MaskType.Numeric or MaskType.DateTime)
            {
                return true;
            }
        }

        // This is the last fallback, for unbound columns whose type is given only by
        // UnboundDataType.
        return CzyTypLiczbowyLubData(kolumna.UnboundDataType);
    }

    private static bool CzyTypLiczbowyLubData(Type? typ)
    {
        if (typ is null)
        {
            return false;
        }

        // Např. Nullable<decimal> — odbalit na základní typ
        Type baseType = Nullable.GetUnderlyingType(typ) ?? typ;

        // Types outside this list, such as byte, uint or DateTimeOffset, stay left-aligned.
        return baseType == typeof(decimal)
               || baseType == typeof(double)
               || baseType == typeof(float)
               || baseType == typeof(int)
               || baseType == typeof(long)
               || baseType == typeof(short)
               || baseType == typeof(DateTime);
    }

    // Zarovnání hlavičky a EditSettings se neukládají do serializovaného layoutu.
    private static void ZablokujSerializacje(ColumnBase kolumna)
    {
        // Both properties are excluded from saved and restored layouts, so the values set here are
        // not replaced by a stored layout.
        kolumna.AddHandler(DXSerializer.AllowPropertyEvent, new AllowPropertyEventHandler(OnAllowProperty));
    }

    private static void OnAllowProperty(object sender, AllowPropertyEventArgs e)
    {
        if (e.DependencyProperty == BaseColumn.HorizontalHeaderContentAlignmentProperty || e.DependencyProperty == ColumnBase.EditSettingsProperty)
        {
            e.Allow = false;
        }
    }

    private static void PodepnijSiatkeBezpieczenstwa(GridControl grid)
    {
        // The flag is stored per grid. Loaded can fire repeatedly, and without this guard each
        // call would add another CollectionChanged handler.
        if ((bool)grid.GetValue(PodpietoProperty))
        {
            return; // už podepsáno, nezdvojovat handlery
        }

        grid.SetValue(PodpietoProperty, true);
        grid.Columns.CollectionChanged += (s, e) =>
        {
            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                return; // přesun kolumny nepřidává nové
            }

            // Odloženě přes Dispatcher, ne inline
            grid.Dispatcher.BeginInvoke((Action)(() =>
            {
                // The handler is never detached, so Wlacz is rechecked at dispatch time in case it
                // was switched off in the meantime. Every column is processed again, not only the
                // added ones.
                if (!GetWlacz(grid))
                {
                    return;
                }

                try
                {
                    foreach (GridColumn kolumna in grid.Columns)
                    {
                        ZastosujDoKolumny(kolumna);
                    }
                }
                catch
                {
                    // Fail-soft.
                }
            }), System.Windows.Threading.DispatcherPriority.Loaded);
        };
    }
}
