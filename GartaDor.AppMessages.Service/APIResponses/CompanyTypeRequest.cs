/*
 * An envelope whose Response is a CompanyType list, initially empty until assigned.
 */
using System.Collections.Generic;
using GartaDor.AppMessages.Service.APIObjects;

namespace GartaDor.AppMessages.Service.APIResponses
{
    public class CompanyTypeRequest : APIResponseBase<List<CompanyType>>
    {
    }
}
