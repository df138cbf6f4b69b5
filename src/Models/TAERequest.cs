/*
 * Request model holding the identity, device, trace, credential, product and amount values for one
 * sale, kept in private fields behind public properties. It implements IExtensibleDataObject, so a
 * serializer that supports it can keep unrecognised members in ExtensionData and write them back
 * later. Every int and double setter assigns only when Equals reports a change, and every string
 * setter assigns only when the new value is a different reference. In both cases the field ends up
 * holding the new value, so these checks change no result.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace XamarinTordaRioApp.Models
{
    public class TAERequest : IExtensibleDataObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields, one per public property below; ExtensionData uses extensionDataField.
        /// </summary>
        private int BEOwnerIDField;
        private string Brand_CodeField;
        private string CellNumberField;
        private int ClientIDField;
        private int CurrencyIDField;
        private ExtensionDataObject extensionDataField;
        private string IMEIField;
        private string MACAddressField;
        private int ParentIDField;
        private double ProductAmountField;
        private string ProductCodeField;
        private string STraceIPField;
        private int STracePortField;
        private int TTIDField;
        private string UserLoginField;
        private string UserPasswordField;

        /// <summary>
        /// Declared to meet the INotifyPropertyChanged contract.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Equals guard on an int: setting 5 when the field already holds 5 skips the assignment,
        /// while setting 6 stores 6. Either way, the getter then returns the value just set.
        /// </summary>
        public int BEOwnerID
        {
            get
            {
                return this.BEOwnerIDField;
            }
            set
            {
                if ((this.BEOwnerIDField.Equals(value) != true))
                {
                    this.BEOwnerIDField = value;
                }
            }
        }

        /// <summary>
        /// ReferenceEquals compares string instances, not text. Two separate strings with the same
        /// text are unequal, so the assignment runs; passing the same instance, or null over null,
        /// skips it. The stored text is identical in every case.
        /// </summary>
        public string Brand_Code
        {
            get
            {
                return this.Brand_CodeField;
            }
            set
            {
                if ((object.ReferenceEquals(this.Brand_CodeField, value) != true))
                {
                    this.Brand_CodeField = value;
                }
            }
        }

        public string CellNumber
        {
            get
            {
                return this.CellNumberField;
            }
            set
            {
                if ((object.ReferenceEquals(this.CellNumberField, value) != true))
                {
                    this.CellNumberField = value;
                }
            }
        }

        public int ClientID
        {
            get
            {
                return this.ClientIDField;
            }
            set
            {
                if ((this.ClientIDField.Equals(value) != true))
                {
                    this.ClientIDField = value;
                }
            }
        }

        public int CurrencyID
        {
            get
            {
                return this.CurrencyIDField;
            }
            set
            {
                if ((this.CurrencyIDField.Equals(value) != true))
                {
                    this.CurrencyIDField = value;
                }
            }
        }

        /// <summary>
        /// Set with no guard; a serializer that supports IExtensibleDataObject stores members the
        /// class does not declare here.
        /// </summary>
        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        public string IMEI
        {
            get
            {
                return this.IMEIField;
            }
            set
            {
                if ((object.ReferenceEquals(this.IMEIField, value) != true))
                {
                    this.IMEIField = value;
                }
            }
        }

        public string MACAddress
        {
            get
            {
                return this.MACAddressField;
            }
            set
            {
                if ((object.ReferenceEquals(this.MACAddressField, value) != true))
                {
                    this.MACAddressField = value;
                }
            }
        }

        public int ParentID
        {
            get
            {
                return this.ParentIDField;
            }
            set
            {
                if ((this.ParentIDField.Equals(value) != true))
                {
                    this.ParentIDField = value;
                }
            }
        }

        /// <summary>
        /// double.Equals treats NaN as equal to NaN, unlike ==, so assigning NaN twice skips the
        /// second store; the stored value is the same either way.
        /// </summary>
        public double ProductAmount
        {
            get
            {
                return this.ProductAmountField;
            }
            set
            {
                if ((this.ProductAmountField.Equals(value) != true))
                {
                    this.ProductAmountField = value;
                }
            }
        }

        public string ProductCode
        {
            get
            {
                return this.ProductCodeField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ProductCodeField, value) != true))
                {
                    this.ProductCodeField = value;
                }
            }
        }

        public string STraceIP
        {
            get
            {
                return this.STraceIPField;
            }
            set
            {
                if ((object.ReferenceEquals(this.STraceIPField, value) != true))
                {
                    this.STraceIPField = value;
                }
            }
        }

        public int STracePort
        {
            get
            {
                return this.STracePortField;
            }
            set
            {
                if ((this.STracePortField.Equals(value) != true))
                {
                    this.STracePortField = value;
                }
            }
        }

        public int TTID
        {
            get
            {
                return this.TTIDField;
            }
            set
            {
                if ((this.TTIDField.Equals(value) != true))
                {
                    this.TTIDField = value;
                }
            }
        }

        public string UserLogin
        {
            get
            {
                return this.UserLoginField;
            }
            set
            {
                if ((object.ReferenceEquals(this.UserLoginField, value) != true))
                {
                    this.UserLoginField = value;
                }
            }
        }

        public string UserPassword
        {
            get
            {
                return this.UserPasswordField;
            }
            set
            {
                if ((object.ReferenceEquals(this.UserPasswordField, value) != true))
                {
                    this.UserPasswordField = value;
                }
            }
        }
    }
}
