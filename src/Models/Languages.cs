/*
 * Wraps a public list field of LanguageValue entries, each an ID and name.
 */
using System.Collections.Generic;

namespace XamarinTordaRioApp.Models
{
    public class Languages
	{
        public List <LanguageValue> languages; 

    }
}
