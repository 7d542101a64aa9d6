/*
 * Provides shared helpers for a Xamarin.Forms app: pricing of document lines and totals, Spanish
 * tax-ID checks, barcode check digits, enum-description lookup, e-mail sending through a web
 * service, base64 and image conversions, sale-ticket QR codes and blob uploads. Line valuation
 * runs through ValorarDetalle, which picks tax and surcharge rates by fiscal type and strips tax
 * from inclusive prices. It then computes discounts, base, tax, surcharge and amount in a fixed
 * order, because each later step reads fields set by an earlier one. ValorarDocumento then sums
 * those line fields into rounded totals. Most methods catch their own exceptions and return a
 * fallback (the input, null, zero, false or an empty string) rather than throwing; the pricing
 * methods also log through the LogManager the constructor resolves.
 */
using Rendara.StandardEntitiesBase;
using Rendara.UtilsBase;
using Rendara.XamarinLogBase;
using Rendara.XamarinServiciosWebExtensionBase;
using Rendara.XamarinViewModelsBase;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;

using QRCoder;

namespace Rendara.Utils
{
  public class UtilsService :
    IUtilsService
  {
    /// <summary>
    /// Resolved from the service locator in the constructor; every logging catch block in this
    /// class writes through it.
    /// </summary>
    protected ILogManager LogManager;

    /// <summary>
    /// Check-letter table indexed by GetLetter with a number modulo 23, so only its first 23
    /// positions are ever read; the same letters form the final character class of the NIF and NIE
    /// patterns.
    /// </summary>
    private const string CORRESPONDENCIA = "TRWAGMYFPDXBNJZSQVHLCKET";

    /// <summary>
    /// With tax included, divides by 1 plus the combined tax and surcharge rate and rounds to 6
    /// decimals away from zero, e.g. 12.10 at 21% and 0% gives 12.10 / 1.21 = 10.000000; otherwise
    /// the price comes back unchanged. If the division fails (combined rate of -100), the error is
    /// logged and the original price is returned.
    /// </summary>
    public decimal CalcularPrecioUnidad(
      decimal precio, 
      decimal porcentajeImpuesto, 
      bool impuestosIncluidos, 
      decimal porcentajeRecargo = 0
    )
    {
      decimal precioUnidad = precio;
      try
      {
        //Si los impuestos están incluidos se calcula el precio sin impuestos y recargos
        if (impuestosIncluidos)
        {
          precioUnidad = Math.Round(precio / (1 + (porcentajeImpuesto + porcentajeRecargo) / 100), 6, MidpointRounding.AwayFromZero);
        }
      }
      catch (Exception ex)
      {
        LogManager.WriteLogErr(typeof(UtilsService).ToString(), nameof(CalcularPrecioUnidad), ex);
      }

      return precioUnidad;
    }

    public decimal CalculoImpuestos(
      IEntidadDocumentoDetalle detalle, 
      bool impuestosIncluidos, 
      decimal porcentajeImpuesto, 
      decimal porcentajeRecargo
    )
    {
      decimal impuestos = 0;
      try
      {


        if (impuestosIncluidos)//Si están incluidos en el precio se realiza el cálculo invertido (precio bruto - dto. = base imponible => ((precio bruto - dto.) - base imponible) * %imp / (%imp + %rec))
        {
          // Rebuilds the tax-inclusive subtotal from PrecioUnidad, Unidades and both discounts, so
          // BaseImponible must already be set; e.g. 2 units at 12.62 with 21% tax, 5.2% surcharge
          // and base 20 give 25.24 - 20 = 5.24, times 21 / 26.2 = 4.20.
          var descuentoUnidad = detalle.Unidades * detalle.DescuentoUnidad;
          decimal descuentoPorcentaje = 0;
          if (detalle.DescuentoPorcentaje > 0)
            descuentoPorcentaje = detalle.Unidades * detalle.PrecioUnidad / 100 * detalle.DescuentoPorcentaje;
          var descuentos = descuentoUnidad + descuentoPorcentaje;

          var subtotal = (detalle.Unidades * detalle.PrecioUnidad) - descuentos;
          impuestos = subtotal - detalle.BaseImponible;
          // A zero or negative combined rate leaves nothing to split and would divide by zero, so
          // tax is forced to 0.
          if ((porcentajeImpuesto + porcentajeRecargo) > 0)
          {
            impuestos = impuestos * porcentajeImpuesto / (porcentajeImpuesto + porcentajeRecargo);
          }
          else
          {
            impuestos = 0;
          }
        }
        else
        {
          // Exclusive mode is a straight percentage of the base: 20 at 21% gives 4.20.
          impuestos = detalle.BaseImponible / 100 * porcentajeImpuesto;
        }
      }
      catch (Exception ex)
      {
        LogManager.WriteLogErr(typeof(UtilsService).ToString(), nameof(CalculoImpuestos), ex);
      }
      return impuestos;
    }

    /// <summary>
    /// In inclusive mode the surcharge is whatever remains of the tax-inclusive subtotal after
    /// removing BaseImponible and detalle.Impuestos, so both must be set first; continuing the
    /// CalculoImpuestos example, 5.24 - 4.20 = 1.04. In exclusive mode it is base times rate / 100,
    /// e.g. 20 at 5.2% gives 1.04.
    /// </summary>
    public decimal CalculoRecargo(
      IEntidadDocumentoDetalle detalle, 
      bool impuestosIncluidos, 
      decimal porcentajeImpuesto, 
      decimal porcentajeRecargo
    )
    {
      decimal recargo = 0;
      try
      {
        //Si están incluidos en el precio se calcula el recargo con los impuestos incluidos
        if (impuestosIncluidos)
        {
          var descuentoUnidad = detalle.Unidades * detalle.DescuentoUnidad;
          decimal descuentoPorcentaje = 0;
          if (detalle.DescuentoPorcentaje > 0)
            descuentoPorcentaje = detalle.Unidades * detalle.PrecioUnidad / 100 * detalle.DescuentoPorcentaje;
          var descuentos = descuentoUnidad + descuentoPorcentaje;

          var subtotal = (detalle.Unidades * detalle.PrecioUnidad) - descuentos;
          if ((porcentajeImpuesto + porcentajeRecargo) > 0)
          {
            recargo = subtotal - detalle.BaseImponible;
            recargo -= detalle.Impuestos;
          }
          else
          {
            recargo = 0;
          }
        }
        else
        {
          recargo = detalle.BaseImponible / 100 * porcentajeRecargo;
        }
      }
      catch (Exception ex)
      {
        LogManager.WriteLogErr(typeof(UtilsService).ToString(), nameof(CalculoRecargo), ex);
      }

      return recargo;
    }

    /// <summary>
    /// Applies the percentage to Bruto, which ValorarDetalle has already set to the net gross, e.g.
    /// Bruto 20 at 10% gives 2; zero or negative percentages give 0.
    /// </summary>
    public decimal CalcularDescuentoPorcentaje(IEntidadDocumentoDetalle detalle)
    {
      decimal descuentoPorcentaje = 0;
      try
      {
        if (detalle.DescuentoPorcentaje > 0)
          descuentoPorcentaje = (detalle.Bruto / 100) * detalle.DescuentoPorcentaje;
      }
      catch (Exception ex)
      {
        LogManager.WriteLogErr(typeof(UtilsService).ToString(), nameof(CalcularDescuentoPorcentaje), ex);
      }

      return descuentoPorcentaje;
    }

    /// <summary>
    /// With tax included, DescuentoUnidad is treated as a tax-inclusive amount and each unit's
    /// share is divided by 1 plus the combined rate, so 2 units with 1.21 off each at 21% give
    /// about 2.00 net; otherwise it is units times discount. Only positive discounts count.
    /// </summary>
    public decimal CalcularDescuentoUnidad(
      IEntidadDocumentoDetalle detalle, 
      bool impuestosIncluidos, 
      decimal porcentajeImpuesto, 
      decimal porcentajeRecargo
    )
    {
      decimal descuentoUnidad = 0;
      try
      {
        if (detalle.DescuentoUnidad > 0)
        {
          if (impuestosIncluidos)
          {
            //Se le aplica al precio existente, con el impuesto y recargo incluido
            descuentoUnidad = detalle.Unidades / (1 + (porcentajeImpuesto + porcentajeRecargo) / 100) * detalle.DescuentoUnidad;
          }
          else
          {
            descuentoUnidad = (detalle.Unidades) * detalle.DescuentoUnidad;
          }
        }
      }
      catch (Exception ex)
      {
        LogManager.WriteLogErr(typeof(UtilsService).ToString(), nameof(CalcularDescuentoUnidad), ex);
      }

      return descuentoUnidad;
    }

    /// <summary>
    /// Values one line in place and returns the same object. The order must hold: rates, net unit
    /// price, Bruto, discounts, BaseImponible, Impuestos (reads BaseImponible), Recargos (reads
    /// Impuestos), Importe. Nothing is rounded here; rounding happens only in ValorarDocumento. If
    /// a step throws, fields already written keep their new values.
    /// </summary>
    public IEntidadDocumentoDetalle ValorarDetalle(
      IEntidadDocumento documento, 
      IEntidadDocumentoDetalle detalle, 
      TipoFiscalidadCuentaEnum? tipoFiscalidadCuenta = null, 
      decimal? porcentajeImpuestoFijo = null, 
      decimal? porcentajeRecargoFijo = null, 
      bool? ComercioMinoristaCanarias = false)
    {
      try
      {
        decimal descuentoUnidad = 0,
               descuentoPorcentaje = 0,
               precioUnidad = 0;

        decimal porcentajeImpuesto = GetPorcentajeImpuestos(detalle, tipoFiscalidadCuenta, porcentajeImpuestoFijo, ComercioMinoristaCanarias);
        decimal porcentajeRecargo = GetPorcentajeRecargo(detalle, tipoFiscalidadCuenta, porcentajeRecargoFijo, ComercioMinoristaCanarias);

        // Worked case with tax included: 2 units at 12.10, 21% tax, no surcharge or discounts give
        // price 10, Bruto 20, Descuento 0, base 20, tax 24.20 - 20 = 4.20, surcharge 0 and Importe
        // 24.20.
        precioUnidad = CalcularPrecioUnidad(detalle.PrecioUnidad, detalle.PorcentajeImpuesto, documento.ImpuestosIncluidos, porcentajeRecargo);

        detalle.Bruto = precioUnidad * detalle.Unidades;

        descuentoUnidad = CalcularDescuentoUnidad(detalle, documento.ImpuestosIncluidos, detalle.PorcentajeImpuesto, porcentajeRecargo);

        descuentoPorcentaje = CalcularDescuentoPorcentaje(detalle);

        detalle.Descuento = descuentoPorcentaje + descuentoUnidad;



        //Se calcula el subtotal
        detalle.BaseImponible = detalle.Bruto - detalle.Descuento;

        //Se calcula los impuestos
        detalle.Impuestos = CalculoImpuestos(detalle, documento.ImpuestosIncluidos, porcentajeImpuesto, porcentajeRecargo);

        //Se calcula el recargo
        detalle.Recargos = CalculoRecargo(detalle, documento.ImpuestosIncluidos, porcentajeImpuesto, porcentajeRecargo);

        //Se calcula el importe
        detalle.Importe = detalle.BaseImponible + detalle.Impuestos + detalle.Recargos.GetValueOrDefault();

        //Se le asigna el descuento total aplicado
        detalle.Descuento = detalle.Descuento;

      }
      catch (Exception ex)
      {
        LogManager.WriteLogErr(typeof(UtilsService).ToString(), nameof(ValorarDetalle), ex);

      }
      return detalle;
    }

    /// <summary>
    /// Sums BaseImponible, Impuestos, Bruto, Importe, Descuento and Recargos (null as 0) over lines
    /// already valued; a null or empty list sets every total to 0. Each total is rounded to 2
    /// decimals away from zero on its own, so base 10.004 and tax 2.004 give 10.00 and 2.00 but an
    /// importe of 12.008 gives 12.01.
    /// </summary>
    public IEntidadDocumento ValorarDocumento(
      IEntidadDocumento documento, 
      IEnumerable<IEntidadDocumentoDetalle> detalles
    )
    {
      try
      {
        decimal totalBaseImponible = 0,
               totalImpuesto = 0,
               totalBruto = 0,
               totalImporte = 0,
               totalDescuento = 0,
               recargo = 0;

        if (detalles != null && detalles.Any())
        {
          foreach (var detalle in detalles)
          {
            totalBaseImponible += detalle.BaseImponible;
            totalImpuesto += detalle.Impuestos;
            totalBruto += detalle.Bruto;
            totalImporte += detalle.Importe;
            totalDescuento += detalle.Descuento;
            recargo += detalle.Recargos.GetValueOrDefault();
          }
        }

        documento.TotalBaseImponible = Math.Round(totalBaseImponible, 2, MidpointRounding.AwayFromZero);
        documento.TotalBruto = Math.Round(totalBruto, 2, MidpointRounding.AwayFromZero);
        documento.TotalImporte = Math.Round(totalImporte, 2, MidpointRounding.AwayFromZero);
        documento.TotalImpuesto = Math.Round(totalImpuesto, 2, MidpointRounding.AwayFromZero);
        documento.TotalDescuento = Math.Round(totalDescuento, 2, MidpointRounding.AwayFromZero);
        documento.TotalRecargo = Math.Round(recargo, 2, MidpointRounding.AwayFromZero);
      }
      catch (Exception ex)
      {
        LogManager.WriteLogErr(typeof(UtilsService).ToString(), nameof(ValorarDocumento), ex);

      }

      return documento;
    }

    /// <summary>
    /// Export outside the EU uses the fixed rate, or 0 when none is given. The six listed account
    /// types, or the Canary retail flag, give 0. Any other type, including none, keeps the line's
    /// PorcentajeImpuesto.
    /// </summary>
    private decimal GetPorcentajeImpuestos(
      IEntidadDocumentoDetalle detalle, 
      TipoFiscalidadCuentaEnum? tipoFiscalidadCuenta = null, 
      decimal? porcentajeImpuestoFijo = null, 
      bool? ComercioMinoristaCanarias = false
    )
    {
      if (tipoFiscalidadCuenta == TipoFiscalidadCuentaEnum.ExportacionFueraUE) return porcentajeImpuestoFijo.GetValueOrDefault();
      if (tipoFiscalidadCuenta == TipoFiscalidadCuentaEnum.IVAIntracomunitariaClienteUE ||
          tipoFiscalidadCuenta == TipoFiscalidadCuentaEnum.ExtracomunitariaClientePais ||
          tipoFiscalidadCuenta == TipoFiscalidadCuentaEnum.ExtracomunitariaClienteUE ||
          tipoFiscalidadCuenta == TipoFiscalidadCuentaEnum.InvIntrabienesClientePais ||
          tipoFiscalidadCuenta == TipoFiscalidadCuentaEnum.InversionSujetoPasivoClientePais ||
          tipoFiscalidadCuenta == TipoFiscalidadCuentaEnum.InvIntrabienesClienteUE ||
          ComercioMinoristaCanarias.GetValueOrDefault()) // Excepción comercio minorista Canarias
        return 0;
      return detalle.PorcentajeImpuesto;
    }

    /// <summary>
    /// Surcharge applies only for IVAGeneralClientePais without the Canary retail flag (the line's
    /// PorcentajeRecargo) or for export outside the EU (the fixed rate, 0 if null). Every other
    /// case, including a null fiscal type, gives 0, so callers that pass no fiscal type get no
    /// surcharge.
    /// </summary>
    private decimal GetPorcentajeRecargo(
      IEntidadDocumentoDetalle detalle, 
      TipoFiscalidadCuentaEnum? tipoFiscalidadCuenta = null, 
      decimal? porcentajeRecargoFijo = null, 
      bool? ComercioMinoristaCanarias = false
    )
    {
      if (tipoFiscalidadCuenta == TipoFiscalidadCuentaEnum.ExportacionFueraUE) 
        return porcentajeRecargoFijo.GetValueOrDefault();

      if (tipoFiscalidadCuenta == TipoFiscalidadCuentaEnum.IVAGeneralClientePais && 
          !ComercioMinoristaCanarias.GetValueOrDefault()) // Excepción comercio minorista Canarias
        return detalle.PorcentajeRecargo;
      return 0;
    }

    /// <summary>
    /// Locator needs an ILogManager registered before this service is built, since the catch blocks
    /// write through it.
    /// </summary>
    public UtilsService()
    {
      this.LogManager = Locator.Instance.Resolve<ILogManager>();
    }

    /// <summary>
    /// Appends a modulo-10 check digit. Walking from the rightmost digit, odd positions weigh 3 and
    /// even ones 1, and the digit is (10 - sum mod 10) mod 10. For "12": 2 x 3 + 1 = 7, digit 3,
    /// result "123". A non-digit character makes Convert throw, and the input comes back unchanged,
    /// as does null.
    /// </summary>
    public string CalcularDigitoControl(
      string codigoBarras
    )
    {

      try
      {
        var sum = 0;
        int digit;
        for (var i = codigoBarras.Length; i > 0; i--)
        {
          var item = Convert.ToInt32(codigoBarras.Substring(i - 1, 1));

          if (((codigoBarras.Length - i) + 1) % 2 != 0)
          {
            sum = sum + item * 3;
          }
          else
          {
            sum = sum + item;
          }
        }
        digit = (10 - (sum % 10)) % 10;
        return codigoBarras += digit;
      }
      catch (Exception)
      {
        return codigoBarras;
      }

    }

    /// <summary>
    /// Valida un DNI o NIF
    /// </summary>
    /// <param name="nif"></param>
    /// <returns></returns>
    public bool ValidateNif(string nif)
    {
      // A null or empty value skips every check and returns true.
      if (!string.IsNullOrEmpty(nif))
      {
        // Separators are stripped and letters upper-cased first, e.g. "12.345.678-z" becomes
        // "12345678Z".
        string numero = DeleteInvalidChars(nif);
        //Comprueba la longitud del carater
        if (numero.Length != 9)
        {
          return false;
        }

        //Comprueba el formato
        if (!Regex.IsMatch(numero, @"[0-9]{8,10}[TRWAGMYFPDXBNJZSQVHLCKET]$"))
        {
          return false;
        }

        //Comprueba la letra
        var dni = 0;
        // With the length fixed at 9, the pattern can only match 8 digits plus a letter. The
        // letter must equal the table entry at the number modulo 23: 12345678 mod 23 = 14, giving
        // Z.
        int.TryParse(numero.Substring(0, 8), out dni);

        var letra = numero.LastOrDefault().ToString();
        if (letra != GetLetter(dni))
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Valida un CIF
    /// </summary>
    /// <param name="cif"></param>
    /// <returns></returns>
    public bool ValidateCif(string cif)
    {
      // A null or empty value returns false, unlike ValidateNif and ValidateNie.
      bool ret = false;

      if (!string.IsNullOrEmpty(cif))
      {
        var numero = DeleteInvalidChars(cif);
        numero = numero.ToUpper();

        //Comprueba la longitud del caracter
        if (numero.Length != 9) return false;

        // After cleaning, the first character is the entity letter, the next seven are the number
        // and the last is the control character.
        string tipoCif = numero.Substring(0, 1);
        string digitoControl = numero.Substring(8, 1);

        int numeros;
        // Non-numeric middle characters make TryParse leave 0. Formatting back with "0000000"
        // restores leading zeros lost in parsing, so the loop always sees exactly seven digits.
        int.TryParse(numero.Substring(1, 7), out numeros);

        var arControl = new String[] { "J", "A", "B", "C", "D", "E", "F", "G", "H", "I" };

        string auxSuma = numeros.ToString("0000000");
        var impares = 0;
        var pares = 0;
        var sumaTotal = 0;
        var unidadSumaTotal = 0;


        // Digits at 1-based positions 2, 4 and 6 are added as they are; those at 1, 3, 5 and 7 are
        // doubled and their digits summed. For 5881850, the doubled ones give 1 + 7 + 7 + 0 = 15
        // and the others 8 + 1 + 5 = 14, for a total of 29, unit 9, control 10 - 9 = 1.
        for (var i = 0; i < auxSuma.Length; i++)
        {
          int numAuxiliar;
          int.TryParse(auxSuma[i].ToString(), out numAuxiliar);

          //verificamos que es una posicion impar
          if ((i + 1) % 2 == 0)
          {
            //si es una posición impar se suman directamente
            impares = impares + numAuxiliar;
          }
          else
          {
            //si es una posición en la que el caracter es par se multiplica por dos; si el resultado es mayor de 10; se suman las cifras
            numAuxiliar = numAuxiliar * 2;
            pares = pares + SumaDigitos(numAuxiliar);
          }
        }

        //se suman los resultados
        sumaTotal = sumaTotal + impares + pares;

        //se obtiene la unidad de la suma anterior
        unidadSumaTotal = sumaTotal % 10;

        //si el resultado anterior es distinto de 0 restar a 10
        if (unidadSumaTotal != 0)
          unidadSumaTotal = 10 - unidadSumaTotal;

        // A, B, E and H need the control as a digit. K, P, Q and S need the letter at that index
        // of arControl (0 gives J, 1 gives A). Any other leading letter accepts either form.
        switch (tipoCif)
        {
          case "A":
          case "B":
          case "E":
          case "H":
            ret = (digitoControl == unidadSumaTotal.ToString()) ? true : false;
            break;

          case "K":
          case "P":
          case "Q":
          case "S":
            ret = (digitoControl == arControl[unidadSumaTotal]) ? true : false;
            break;

          default:
            ret = ((digitoControl == unidadSumaTotal.ToString()) || (digitoControl == arControl[unidadSumaTotal])) ? true : false;
            break;
        }
      }

      return ret;
    }

    /// <summary>
    /// Adds the decimal digits of a non-negative value, e.g. 16 gives 7; it is used on doubled
    /// digits, which are at most 18.
    /// </summary>
    private int SumaDigitos(int digitos)
    {

      var suma = digitos.ToString();
      var total = 0;

      for (var i = 0; i < suma.Length; i++)
      {
        int parcial;
        int.TryParse(suma[i].ToString(), out parcial);
        total = total + parcial;
      }

      return total;
    }

    /// <summary>
    /// Valida un NIE
    /// </summary>
    /// <param name="nie"></param>
    /// <returns></returns>
    public bool ValidateNie(string nie)
    {
      // As with NIF, a null or empty value returns true.
      if (!string.IsNullOrEmpty(nie))
      {
        var numero = DeleteInvalidChars(nie);
        //Comprueba la longitud del caracter
        if ((numero.Length != 9) && (numero.Length != 11))
        {
          return false;
        }

        //Comprueba el formato
        if (!Regex.IsMatch(numero, @"[K-MX-Z]\d{7}[TRWAGMYFPDXBNJZSQVHLCKET]$"))
        {
          return false;
        }

        // The first letter picks a prefix added to the seven digits before the same modulo-23
        // letter check: Y adds 10000000, Z adds 20000000, and X, K, L and M add nothing. For
        // X1234567L: 1234567 mod 23 = 19, giving L.
        var letraInicial = numero.FirstOrDefault().ToString();
        var dni = 0;
        int.TryParse(numero.Substring(1, 7), out dni);

        var letra = numero.LastOrDefault().ToString();

        switch (letraInicial)
        {
          case "Y":
            dni += 10000000;
            break;
          case "Z":
            dni += 20000000;
            break;
          case "X":
            break;
        }

        if (letra != GetLetter(dni))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Removes every character that is not a letter, digit or underscore, then upper-cases the
    /// result.
    /// </summary>
    private string DeleteInvalidChars(string numero)
    {
      string patternExpressions = @"[^\w]";
      Regex reg = new Regex(patternExpressions);
      return reg.Replace(numero, string.Empty).ToUpper();
    }

    private string GetLetter(int numero)
    {
      var resto = numero % 23;
      return CORRESPONDENCIA[resto].ToString();
    }

    /// <summary>
    /// Returns the enum member whose Description equals the text or, for members without one, whose
    /// name equals it; a member that has a Description is never matched by name, so "png" on
    /// MimeTypesEnum throws. Matching is exact and case-sensitive. Duplicate descriptions such as
    /// "image/jpeg" match whichever field is reached first. A non-enum T throws
    /// InvalidOperationException, and no match throws ArgumentException.
    /// </summary>
    public T GetValueFromDescription<T>(string description)
    {

      Type type = typeof(T);

      if (!type.IsEnum) throw new InvalidOperationException();
      foreach (var field in type.GetFields())
      {
        if (Attribute.GetCustomAttribute(field,
            typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
        {
          if (attribute.Description == description)
            return (T)field.GetValue(null);
        }
        else if (field.Name == description)
          return (T)field.GetValue(null);
      }
      throw new ArgumentException("Not found.", paramName: nameof(description));
    }

    /// <summary>
    /// Returns the first Description attribute of the member named by the value. It falls back to
    /// the value's ToString when that member has none, or when the value is not a named member, in
    /// which case ToString gives the number.
    /// </summary>
    public string GetDescription(Enum e)
    {
      // Getting the attribute type
      if (e != null)
      {
        Type enumType = e.GetType();
        // Pull out the fields of the enum
        System.Reflection.MemberInfo[] memInfo = enumType.GetMember(e.ToString());
        if (memInfo != null && memInfo.Length > 0)
        {
          // Pull out the attributes we have asked for (Description attributes only)
          object[] attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
          // If we found some results, return the first
          if (attrs != null && attrs.Length > 0)
          {
            return (attrs[0] as DescriptionAttribute).Description;
          }
        }
      }
      // Otherwise return what we were sent
      return e.ToString();
    }
    
    /// <summary>
    /// Builds a MailMessage and posts it with the given token. Returns false without calling the
    /// service when there are no recipients or no sender. Also returns false when any step throws,
    /// such as an address MailAddress cannot parse; otherwise the service's own result is returned.
    /// </summary>
    public async Task<Boolean> EnvioEmail(
      string body,
      string subject,
      string from,
      IEnumerable<string> to,
      string token,
      IEnumerable<byte[]> attachments = null
    )
    {
      try
      {
        var nombreArchivo = "Documento_";
        int numero = 1;

        if (to == null || !to.Any())
          return false;
        if (string.IsNullOrEmpty(from))
          return false;

        try
        {
          var mail = new MailMessage()
          {
            From = new MailAddress(from),
            Body = body,
            Subject = subject
          };

          foreach (var destinatario in to)
          {
            mail.To.Add(destinatario);
          }

          if (attachments != null && attachments.Count() > 0)
          {
            foreach (var adjunto in attachments)
            {
              // Attachments are named Documento_1, Documento_2 and so on, in enumeration order,
              // with no extension.
              mail.Attachments.Add(new Attachment(new MemoryStream(adjunto), string.Format("{0}{1}", nombreArchivo, numero.ToString())));
              numero++;
            }
          }


          // The message is sent as JSON to the web service rather than over SMTP; each attachment's
          // content goes as its bytes (base64).
          var data = new JObject
          {
            { "mailItem", JToken.FromObject(mail, Newtonsoft.Json.JsonSerializer.Create(new Newtonsoft.Json.JsonSerializerSettings { Converters = { new StreamBytesConverter() } })) },
            { "origen", JToken.FromObject(1) }//1 informa que proviene de una APP
          };

          var result = await Locator.Instance.Resolve<IBaseWebService>().EnvioEmail("/api/v3/comunicacion/sendemail",
                        token, data);

          return result;
        }
        catch (Exception ex)
        {
          LogManager.WriteLog(LevelLog.ERROR, typeof(XamarinServiciosWebExtension.BaseWebService).ToString(), nameof(EnvioEmail), ex.Message);
          return false;
        }
      }
      catch (Exception ex)
      {
        LogManager.WriteLog(LevelLog.ERROR, typeof(XamarinServiciosWebExtension.BaseWebService).ToString(), nameof(EnvioEmail), ex.Message);
        return false;
      }
    }

    /// <summary>
    /// Decodes base64; invalid text or null returns null instead of throwing.
    /// </summary>
    public byte[] ConvertFromStringToArrayByte(string cadena)
    {
      byte[] result = null;
      try
      {
        result = Convert.FromBase64String(cadena);
      }
      catch (Exception)
      {

      }

      return result;
    }

    /// <summary>
    /// A null array makes the MemoryStream constructor throw, so null is returned.
    /// </summary>
    public Stream ConvertFromArrayByteToStream(byte[] arrayByte)
    {
      Stream result = null;
      try
      {
        result = new MemoryStream(arrayByte);
      }
      catch (Exception)
      {

      }

      return result;
    }

    public ImageSource ConvertFromStreamToImageSource(Stream stream)
    {
      ImageSource result = null;
      try
      {
        result = ImageSource.FromStream(() => { return stream; });
      }
      catch (Exception)
      {

      }
      return result;
    }

    /// <summary>
    /// Chains base64 to bytes to stream to image source, each step returning null on its own
    /// failure instead of throwing.
    /// </summary>
    public ImageSource ConvertFromStringToImageSource(string cadena)
    {
      byte[] resultArrayByte = null;
      Stream streamResult = null;
      ImageSource imageSourceResult = null;

      try
      {
        resultArrayByte = ConvertFromStringToArrayByte(cadena);

        streamResult = ConvertFromArrayByteToStream(resultArrayByte);

        imageSourceResult = ConvertFromStreamToImageSource(streamResult);
      }
      catch (Exception)
      {

      }
      return imageSourceResult;
    }

    /// <summary>
    /// Decodes through a Skia managed stream that is disposed when the try block ends; data
    /// SkiaSharp cannot decode gives null.
    /// </summary>
    public SKBitmap ConvertFromStreamToSKBitmap(Stream stream)
    {
      SKBitmap resultado = null;
      try
      {
        using SKManagedStream managedStream = new SKManagedStream(stream);
        resultado = SKBitmap.Decode(managedStream);
      }
      catch (Exception)
      {

      }

      return resultado;
    }

    public SKBitmap ConvertFromStringToSKBitmap(string cadena)
    {
      SKBitmap resultado = null;
      try
      {
        var arrayByte = ConvertFromStringToArrayByte(cadena);
        // arrayByte is a byte[], so this call goes to the byte-array overload below, not back into
        // this method.
        return ConvertFromStringToSKBitmap(arrayByte);
      }
      catch (Exception)
      {

      }

      return resultado;
    }

    /// <summary>
    /// Null bytes give a null stream, and that ends in a null bitmap.
    /// </summary>
    public SKBitmap ConvertFromStringToSKBitmap(byte[] arrayByte)
    {
      SKBitmap resultado = null;
      try
      {
        Stream stream = ConvertFromArrayByteToStream(arrayByte);
        resultado = ConvertFromStreamToSKBitmap(stream);
      }
      catch (Exception)
      {

      }

      return resultado;
    }

    /// <summary>
    /// Runs GetQRVenta on a thread-pool thread so PNG generation does not block the caller.
    /// </summary>
    public Task<byte[]> GetQRVentaAsync(string nombreSuscripcion, string identificadorFiPuntoVenta, long numVenta, DateTime fechaVenta, int idVentaSerie)
    {
      return Task.Run(() => { return GetQRVenta(nombreSuscripcion, identificadorFiPuntoVenta, numVenta, fechaVenta, idVentaSerie); });
    }

    /// <summary>
    /// Returns PNG bytes of the ticket QR code, or null when GenerateQrText rejects the input or
    /// encoding fails.
    /// </summary>
    public byte[] GetQRVenta(string nombreSuscripcion, string identificadorFiPuntoVenta, long numVenta, DateTime fechaVenta, int idVentaSerie)
    {
      byte[] result = null;
      var qrText = GenerateQrText(nombreSuscripcion, identificadorFiPuntoVenta, numVenta, fechaVenta, idVentaSerie);

      if (!string.IsNullOrEmpty(qrText))
      {
        result = GenerateQr(qrText);
      }

      return result;

    }

    private byte[] GenerateQr(string qrText)
    {
      byte[] resultado = null;
      try
      {
        var codigoQrGenerador = new QRCodeGenerator();
        // Uses the lowest error-correction level and no forced UTF-8; GetGraphic(20) draws each
        // module 20 pixels wide.
        var codigoQrData = codigoQrGenerador.CreateQrCode(qrText, QRCodeGenerator.ECCLevel.L, false);
        PngByteQRCode qrCodigo = new PngByteQRCode(codigoQrData);
        return qrCodigo.GetGraphic(20);
      }
      catch (Exception)
      {

      }

      return resultado;
    }

    /// <summary>
    /// Wraps the subscription, series id, sale number, point-of-sale id and sale time in
    /// milliseconds with $TICKET$ before, between and after them. For example, "demo", 3, 45, "PV1"
    /// and 1 January 1970 00:00:01 give
    /// $TICKET$demo$TICKET$3$TICKET$45$TICKET$PV1$TICKET$1000$TICKET$. Empty text fields, or a zero
    /// sale number or series, return null.
    /// </summary>
    private string GenerateQrText(string nombreSuscripcion, string identificadorFiPuntoVenta, long numVenta, DateTime fechaVenta,
      int idVentaSerie)
    {
      if (String.IsNullOrEmpty(nombreSuscripcion) || String.IsNullOrEmpty(identificadorFiPuntoVenta) || numVenta == 0 || idVentaSerie == 0)
      {
        return null;
      }

      return "$TICKET$" + nombreSuscripcion +
      String.Format("$TICKET${0}", idVentaSerie) +
      String.Format("$TICKET${0}", numVenta) +
      "$TICKET$" + identificadorFiPuntoVenta +
      String.Format("$TICKET${0}", DatetimeToCurrentTimeMillis(fechaVenta)) +
      "$TICKET$";
    }

    /// <summary>
    /// DateTime subtraction ignores Kind, so the value's clock time is used as is with no time-zone
    /// conversion, and dates before 1970 give negative values.
    /// </summary>
    private long DatetimeToCurrentTimeMillis(DateTime value)
    {
      DateTime Jan1st1970 = new DateTime(1970, 1, 1);

      try
      {
        var timeSpan = (value - Jan1st1970);
        return (long)timeSpan.TotalMilliseconds;
      }
      catch
      {
        return 0;
      }
    }

    /// <summary>
    /// Looks the key up in the application's resource dictionary; a missing key returns null.
    /// </summary>
    public object GetResourceValue(string keyName)
    {
      object resourceValue;
      Xamarin.Forms.Application.Current.Resources.TryGetValue(keyName, out resourceValue);
      return resourceValue;
    }

    /// <summary>
    /// Uploads to the subscription's lower-cased blob container under modulo/submodulo/name, or
    /// modulo/name without a submodule, then reads the blob back and returns true only if it is
    /// found. The content type comes from the name's extension via GetFormat. An unlisted or
    /// upper-case extension, a null or empty file, a failed upload or any exception returns false.
    /// </summary>
    public async Task<bool> SendFileToAzure(string suscripcion, byte[] file, string nombreImage, string modulo, string submodulo = null)
    {
      try
      {
        var extension = Path.GetExtension(nombreImage);

        if (string.IsNullOrEmpty(extension))
        {
          return false;
        }

        var format = GetFormat(extension);
        if (string.IsNullOrEmpty(format))
        {
          return false;
        }

        if (file != null && file.Count() > 0)
        {
          MemoryStream ms = new MemoryStream(file);
          string archivo = string.Empty;

          if (!string.IsNullOrEmpty(submodulo))
          {
            archivo = $"{modulo}/{submodulo}/{nombreImage}";
          }
          else
          {
            archivo = $"{modulo}/{nombreImage}";
          }

          var resultSend =
                 await AzureStorage.AzureStorage.CargarBlob
                 (
                   AzureStorage.AzureStorage.StorageAccount.Zenbetra,
                   suscripcion.ToLower(),
                   archivo,
                   ms,
                   format
                 );

          if (resultSend)
          {
            var archivoMandado = await AzureStorage.AzureStorage.ObtenerBlob(
                  AzureStorage.AzureStorage.StorageAccount.Zenbetra,
                  suscripcion.ToLower(),
                  archivo
                );


            if (archivoMandado == null)
            {
              return false;
            }

            return true;
          }

        }
        return false;
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Drops the leading dot and looks the rest up by MimeTypesEnum member name, case-sensitively;
    /// ".png" gives image/png.
    /// </summary>
    private string GetFormat(string extension)
    {
      try
      {
        if (!string.IsNullOrEmpty(extension))
        {
          extension = extension.Remove(0, 1);
          var result = Enum.GetValues(typeof(MimeTypesEnum))
                    .OfType<MimeTypesEnum>()
                    .FirstOrDefault(e => e.ToString() == extension);

          // FirstOrDefault yields bin, the zero member, when nothing matches, so the name is
          // compared again before the result is used. A miss throws, is logged, and ends in an
          // empty string.
          if (result.ToString() == extension)
          {
            return GetDescription(result);
          }

          throw new ArgumentException(string.Format("Formato de extensión no reconocido"));
        }
      }
      catch (Exception ex)
      {
        LogManager.WriteLogErr(typeof(UtilsService).ToString(), nameof(GetFormat), ex);
      }

      return string.Empty;
    }

    /// <summary>
    /// Writes a stream (an attachment's content) as its bytes, which the serializer cannot read
    /// from the stream's own properties.
    /// </summary>
    private class StreamBytesConverter : Newtonsoft.Json.JsonConverter<Stream>
    {
      /// <summary>
      /// With CanRead false the serializer never calls ReadJson, so this converter only writes.
      /// </summary>
      public override bool CanRead => false;

      public override Stream ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, Stream existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) => throw new NotSupportedException();

      public override void WriteJson(Newtonsoft.Json.JsonWriter writer, Stream value, Newtonsoft.Json.JsonSerializer serializer)
      {
        // Copies from the stream's current position to its end before writing the bytes.
        var contenido = new MemoryStream();
        value.CopyTo(contenido);
        writer.WriteValue(contenido.ToArray());
      }
    }
  }

  
}
