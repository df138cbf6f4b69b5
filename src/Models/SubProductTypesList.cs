/*
 * Fixed set of product kinds, each a static SubProductTypes instance holding a number and a
 * Display name, created through a private constructor so no other instances can exist. ToInt gives
 * the number, while ToString and ToList find instances by reflection over the public static fields
 * of the class. SubProductTypesList is a separate string pair for showing a kind in a list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.ComponentModel.DataAnnotations;

namespace XamarinTordaRioApp.Models
{
    /// <summary>
    /// Sealed with a private constructor, so only the static fields below exist and reference
    /// equality identifies a kind.
    /// </summary>
    public sealed class SubProductTypes
    {
        [Display(Name = "Tiempo Aire")]
        public static readonly SubProductTypes TAE = new SubProductTypes(1);
        [Display(Name = "Pago de Servicios")]
        public static readonly SubProductTypes PagoDeServicios = new SubProductTypes(2);
        [Display(Name = "Caic")]
        public static readonly SubProductTypes Caic = new SubProductTypes(3);
        [Display(Name = "Bonita")]
        public static readonly SubProductTypes BonitaCard = new SubProductTypes(4);
        [Display(Name = "Redes de Peaje")]
        public static readonly SubProductTypes RedesDePeaje = new SubProductTypes(5);
        [Display(Name = "ReportLottery")]
        public static readonly SubProductTypes Loteria = new SubProductTypes(6);
        /// <summary>
        /// Numbers are neither in order nor contiguous: 11 sits here between 6 and 8, and values
        /// such as 7, 9 and 10 are absent.
        /// </summary>
        [Display(Name = "Poni Pin Envio de Dinero Nacional")]
        public static readonly SubProductTypes PoniPin=new SubProductTypes(11);
        [Display(Name = "Todito Cash")]
        public static readonly SubProductTypes Todito = new SubProductTypes(8);
        [Display(Name = "Micro Asistencias")]
        public static readonly SubProductTypes AmericanAssit = new SubProductTypes(13);

        [Display(Name = "Pines Electrónicos")]
        public static readonly SubProductTypes Velratra = new SubProductTypes(14);

        [Display(Name = "")]
        public static readonly SubProductTypes ACE = new SubProductTypes(12);
        [Display(Name = "")]
        public static readonly SubProductTypes Datos = new SubProductTypes(18);
        /// <summary>
        /// Shares its Display name with PagoDeServicios, so ToString("Attribute") gives the same
        /// text for both; ToInt and ToString still tell them apart.
        /// </summary>
        [Display(Name = "Pago de Servicios")]
        public static readonly SubProductTypes PagoDeServiciosZentator = new SubProductTypes(20);

        [Display(Name = "Toka Cash In")]
        public static readonly SubProductTypes TokaCashIn = new SubProductTypes(22);

        [Display(Name = "Toka Cash Out")]
        public static readonly SubProductTypes TokaCashOut = new SubProductTypes(23);

        [Display(Name = "QR Banco Miratix")]
        public static readonly SubProductTypes PaymentQR = new SubProductTypes(24);
        // Payment QR WELLARIO
        [Display(Name = "QR Wellario Pay")]
        public static readonly SubProductTypes PaymentQRWellario = new SubProductTypes(26);

        #region
        private readonly int value;

        private SubProductTypes(int value)
        {
            this.value = value;

        }

        public int ToInt()
        {
            return value;
        }

        /// <summary>
        /// Returns the field name, not the display text: GetFields lists only the public fields,
        /// all static SubProductTypes here, and the first whose number matches wins; for example
        /// the instance holding 26 gives "PaymentQRWellario".
        /// </summary>
        public override string ToString()
        {

            return typeof(SubProductTypes).GetFields()
                   .Where(f => value == ((SubProductTypes)f.GetValue(null)).value)
                   .Select(f => f.Name)
                   .FirstOrDefault();
        }
        /// <summary>
        /// Only the exact string "Attribute" reads the Display name, so PaymentQRWellario gives "QR
        /// Wellario Pay"; any other argument, null included, falls back to the field name.
        /// </summary>
        public string ToString(string type)
        {
            if (type == "Attribute")
            {
                return ((DisplayAttribute)typeof(SubProductTypes).GetFields()
                   .Where(f => value == ((SubProductTypes)f.GetValue(null)).value)
                   .FirstOrDefault()
                   .GetCustomAttributes(typeof(DisplayAttribute), false).First()).Name;
            }
            return ToString();
        }
        /// <summary>
        /// Builds a new list holding every instance by reading each public static field through
        /// GetValue(null).
        /// </summary>
        public static List<SubProductTypes> ToList()
        {
            return typeof(SubProductTypes).GetFields()
            .Select(f => (SubProductTypes)f.GetValue(null)).ToList();
        }


        #endregion
    }



    /// <summary>
    /// String value/text pair, separate from SubProductTypes; no code here ties its itemValue to
    /// ToInt.
    /// </summary>
    public class SubProductTypesList
    {
        public string itemValue { get; set; }
        public string itemText { get; set; }
    }
}
