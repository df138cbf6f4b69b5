/*
 * Wraps a public list field of label entries, each a LabelValues record.
 */
using System.Collections.Generic;

namespace XamarinTordaRioApp.Models
{
    public class Labels
	{
        public List <LabelValues> labels; 

    }
}
