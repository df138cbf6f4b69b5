/*
 * Fixed set of ticket names, each a static TicketNames instance holding one string, with a private
 * constructor so no other instances can be made. getValue and ToString both return that string.
 * Names that begin with SMS mirror most of the plain ones.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace XamarinTordaRioApp.Models
{
    /// <summary>
    /// Sealed and closed to outside construction, so instances compare by reference and each field
    /// is the only instance carrying its string.
    /// </summary>
    public sealed class TicketNames
    {
        public static readonly TicketNames TELEVIA=new TicketNames("TeleVia");
        /// <summary>
        /// MINUMERAZO has no SMS counterpart among the fields below.
        /// </summary>
        public static readonly TicketNames MINUMERAZO = new TicketNames("MiNumerazoTicket");
        public static readonly TicketNames MELATE = new TicketNames("MelateTicket");
        public static readonly TicketNames CAIC = new TicketNames("Caic");
        public static readonly TicketNames BONITACARDUSA = new TicketNames("BonitaCardUSA");
        public static readonly TicketNames BONITACARDMX = new TicketNames("BonitaCardMX");
        public static readonly TicketNames SERVICES = new TicketNames("Services");
        public static readonly TicketNames TAEDATOS = new TicketNames("TAEDatos");
        public static readonly TicketNames PONIPIN = new TicketNames("PoniPin");
        /// <summary>
        /// The plain and SMS forms are spelled differently (TCRequesNip versus SMSTCRequestNIP), so
        /// one cannot be built from the other by adding a prefix.
        /// </summary>
        public static readonly TicketNames TCRequesNip = new TicketNames("TCRequesNip");
        public static readonly TicketNames ToditoCash = new TicketNames("ToditoCash");
        public static readonly TicketNames ACESeguros = new TicketNames("ACESeguros");
        public static readonly TicketNames AAssist = new TicketNames("AAssist");
        public static readonly TicketNames Velratra = new TicketNames("Velratra");
        /// <summary>
        /// The field name and its string differ: TopUp holds "Ticket", so the text comes from
        /// getValue or ToString, not from the field name.
        /// </summary>
        public static readonly TicketNames TopUp = new TicketNames("Ticket");
        public static readonly TicketNames IAVE = new TicketNames("IAVE");
        public static readonly TicketNames SMSAAssist = new TicketNames("SMSAAssist");
        public static readonly TicketNames SMSAceSeguros = new TicketNames("SMSAceSeguros");
        public static readonly TicketNames SMSBonitaCardMX = new TicketNames("SMSBonitaCardMX");
        public static readonly TicketNames SMSBonitaCardUSA = new TicketNames("SMSBonitaCardUSA");
        public static readonly TicketNames SMSCaic = new TicketNames("SMSCaic");
        public static readonly TicketNames SMSMelate = new TicketNames("SMSMelate");
        public static readonly TicketNames SMSPoniPin = new TicketNames("SMSPoniPin");
        public static readonly TicketNames SMSServices = new TicketNames("SMSServices");
        public static readonly TicketNames SMSTAEDatos = new TicketNames("SMSTAEDatos");
        public static readonly TicketNames SMSTCRequestNIP = new TicketNames("SMSTCRequestNIP");
        public static readonly TicketNames SMSTelevia = new TicketNames("SMSTelevia");
        public static readonly TicketNames SMSToditoCash = new TicketNames("SMSToditoCash");
        public static readonly TicketNames SMSTopUp = new TicketNames("SMSTopUp");
        public static readonly TicketNames SMSVelratra = new TicketNames("SMSVelratra");
        public static readonly TicketNames SMSIAVE = new TicketNames("SMSIAVE");
        /// <summary>
        /// Set once in the constructor; readonly keeps it fixed for the life of the instance.
        /// </summary>
        private readonly string value;

        private TicketNames(String name)
        {
            value = name;
        }

        /// <summary>
        /// Gives the same result as ToString: the stored string, unchanged.
        /// </summary>
        public string getValue()
        {
            return value;
        }

        public override string ToString()
        {

            return value;
        }
    }
}
