/*
 * Defines the request, notification and reversal shapes used for QR payments. PaymentQrWellario and
 * paymentsRequest share one field set: account and device identifiers, product code, amount, fee,
 * login, folio, date and a list of OptionalFields name/value pairs for extra data.
 * PaymentQrWellarioUrl and PaymentQrWellarioNotification carry link parameters and a reported result,
 * while PaymentQrZentator, PaymentQrZentatorResponse and PaymentQrNotification hold another set of
 * payment data and its replies. A reversal request nests transaccion, then operador, then id, and
 * its response nests resultado, then cliente; any nested level stays null when the JSON leaves it
 * out.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using XamarinTordaRioApp.Services;

namespace XamarinTordaRioApp.Models
{
    /// <summary>
    /// Payment request in which ProductAmount and TransactionFee are doubles, while the IDs,
    /// CurrencyID and STracePort are ints.
    /// </summary>
    public class PaymentQrWellario
    {
        public int TTID { get; set; }
        public int BEOwnerID { get; set; }
        public int ParentID { get; set; }
        public int ClientID { get; set; }
        public string ProductCode { get; set; }
        public int CurrencyID { get; set; }
        /// <summary>
        /// Port value that goes with the STraceIP address string.
        /// </summary>
        public int STracePort { get; set; }
        public double ProductAmount { get; set; }
        public string Reference { get; set; }
        public string MACAddress { get; set; }
        public string IMEI { get; set; }
        public string STraceIP { get; set; }
        public string UserLogin { get; set; }
        public string UserPassword { get; set; }
        public double TransactionFee { get; set; }
        /// <summary>
        /// Folio and date travel as strings, so no number or date format is enforced here.
        /// </summary>
        public string Register_Folio { get; set; }
        public string Register_Date { get; set; }

        /// <summary>
        /// Extra name/value pairs for data the fixed fields lack; the list stays null unless the
        /// caller assigns one.
        /// </summary>
        public List<OptionalFields> OptionalFields { get; set; }


    }
    /// <summary>
    /// Parameters for building a payment link; amount is an int here, so a double amount needs an
    /// explicit cast or conversion, which drops any fraction, before assignment.
    /// </summary>
    public class PaymentQrWellarioUrl
    {
        public int client { get; set; }
        public string reference { get; set; }
        public int amount { get; set; }
        /// <summary>
        /// Held as a long, unlike the string Register_Folio of the request classes.
        /// </summary>
        public long folio { get; set; }
        public string user { get; set; }
        public string url_api_pay { get; set; }
        public string server { get; set; }
        public string sdk { get; set; }

        public string private_key { get; set; }
        public string cpl_business { get; set; }
        public string success_redirect { get; set; }
    }

    /// <summary>
    /// Result reported for a payment: amount is a double and both folios are longs, while
    /// response_code and mensajeError stay strings.
    /// </summary>
    public class PaymentQrWellarioNotification
    {
        public string reference { get; set; }
        public double amount { get; set; }
        public string response_code { get; set; }
        public long supplier_folio { get; set; }
        public long register_folio { get; set; }
        public string mensajeError { get; set; }
    }

    /// <summary>
    /// Payment data in which nearly every value, including totals and amounts, is a string;
    /// dbSubTotal and dbFee are the only numeric fields.
    /// </summary>
    public class PaymentQrZentator
    {
        public string strReference { get; set; }
        public string strTotal { get; set; }
        public string strAgente { get; set; }
        public string strSubsidiaria { get; set; }
        public string strTienda { get; set; }
        public string strCajero { get; set; }
        public string strTerminal { get; set; }
        public string strTransaction { get; set; }
        public string strHash { get; set; }
        public string strAmount { get; set; }
        public string strRetiro { get; set; }
        public string strReferenceEncrypt { get; set; }

        public string strProductCode { get; set; }

        public double dbSubTotal { get; set; }
        public double dbFee { get; set; }
        /// <summary>
        /// Serialized as optionalFields, while the request classes above use OptionalFields.
        /// </summary>
        public List<OptionalFields> optionalFields { get; set; }
    }

    /// <summary>
    /// Reply with errorId and responseCode as strings, so any numeric code compares as text.
    /// </summary>
    public class PaymentQrZentatorResponse
    {
        public string errorId { get; set; }
        public string responseCode { get; set; }
    }

    /// <summary>
    /// General payment request with the same members and types as PaymentQrWellario, so values can be
    /// copied field by field between the two.
    /// </summary>
    public class paymentsRequest
    {
        public int TTID { get; set; }
        public int BEOwnerID { get; set; }
        public int ParentID { get; set; }
        public int ClientID { get; set; }
        public string ProductCode { get; set; }
        public int CurrencyID { get; set; }
        public int STracePort { get; set; }
        public double ProductAmount { get; set; }
        public string Reference { get; set; }
        public string MACAddress { get; set; }
        public string IMEI { get; set; }
        public string STraceIP { get; set; }
        public string UserLogin { get; set; }
        public string UserPassword { get; set; }
        public double TransactionFee { get; set; }
        public string Register_Folio { get; set; }
        public string Register_Date { get; set; }

        public List<OptionalFields> OptionalFields { get; set; }


    }

    // {"numeroOperacionBanco":"1982102812515420","referenciaUnica":"898128900623444600","numeroTransaccion":"04871","idAgente":"813","idSubsidiaria":"50001","fechaHoraOperacion":"2019-10-28T18:51:54Z","monto":"360.00","numeroCuenta":"0000000001","idTienda":"28129","proveedor":null,"canalCompra":"EC","programaSocial":"NI","descripcionFallo":"삐뷇"}
    public class PaymentQrNotification
    {
        /// <summary>
        /// Every member is a string, including monto and fechaHoraOperacion, so amounts and
        /// timestamps must be parsed by the reader.
        /// </summary>
        public string numeroOperacionBanco { get; set; }
        public string referenciaUnica { get; set; }
        public string numeroTransaccion { get; set; }
        public string idAgente { get; set; }
        public string idSubsidiaria { get; set; }
        public string fechaHoraOperacion { get; set; }
        public string monto { get; set; }
        public string numeroCuenta { get; set; }
        public string idTienda { get; set; }
        public string proveedor { get; set; }
        public string canalCompra { get; set; }
        public string programaSocial { get; set; }
        public string descripcionFallo { get; set; }


    }

    /// <summary>
    /// Reversal request: codigoBarras and the decimal monto sit at the top level, while store,
    /// terminal, transaction number and operator ID go inside transaccion.
    /// </summary>
    public class PaymentQrReverseZentatorRequest
    {
        public ReverseTransaction transaccion { get; set; }
        public string codigoBarras { get; set; }
        public decimal monto { get; set; }
    }
    /// <summary>
    /// Identifies the transaction to undo; operador wraps the operator id one level further down.
    /// </summary>
    public class ReverseTransaction
    {
        public ReverseOperator operador { get; set; }
        public string numeroTienda { get; set; }
        public string terminal { get; set; }

        /// <summary>
        /// Kept as a string, like numeroTransaccion in PaymentQrNotification.
        /// </summary>
        public string numeroTransaccion { get; set; }


    }
    public class ReverseOperator
    {
        public string id { get; set; }

    }

    /// <summary>
    /// Reversal reply with mensaje, folio and detalles, a nested resultado, and codigo and info as
    /// strings.
    /// </summary>
    public class PaymentQrReverseZentatorResponse
    {
        public string mensaje { get; set; }

        public string folio { get; set; }
        /// <summary>
        /// Array of detail strings, left null when the reply has none.
        /// </summary>
        public string[] detalles { get; set; }


        public ReverseResult resultado { get; set; }


        public string codigo { get; set; }
        public string info { get; set; }



        //{"resultado":{"fechaHora":"2019-10-29T12:42:33Z","numeroCuenta":"0000000001","numeroMovimiento":"0000000002","cliente":{"nombre":"VPOSSUC","apellidoPaterno":"","apellidoMaterno":""}},"codigo":3,"info":"INFO"}




    }

    /// <summary>
    /// Result block of a reversal: timestamp, account and movement numbers as strings, plus the
    /// nested client.
    /// </summary>
    public class ReverseResult
    {


        public string fechaHora { get; set; }
        public string numeroCuenta { get; set; }


        public string numeroMovimiento { get; set; }


        public ReverseClient cliente { get; set; }


    }
    /// <summary>
    /// Client name parts as three strings, nombre, apellidoPaterno and apellidoMaterno, any of
    /// which may be empty.
    /// </summary>
    public class ReverseClient
    {
        public string nombre { get; set; }
        public string apellidoPaterno { get; set; }
        public string apellidoMaterno { get; set; }


    }
}
