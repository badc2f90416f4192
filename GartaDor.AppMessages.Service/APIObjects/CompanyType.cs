/*
 * Id is a nullable int, so a type record may come without one.
 */
using System;
namespace GartaDor.AppMessages.Service.APIObjects
{
    public class CompanyType
    {
        public Nullable<int> Id { get; set; }
        public string Name { get; set; }
    }
}
