/*
 * Turns country names, currency names and status/code pairs into short codes or display text,
 * through three independent lookups in the Innovate_PaymentGateway class, which implements
 * IPaymentGatewayType. The methods share no fields and never call one another, so they can be
 * called in any order. Each lookup is one switch or if-chain over string literals. When nothing
 * matches it returns a fallback value instead of throwing, so the caller cannot tell an
 * unrecognised input from a genuine match of the fallback. Country names are lower-cased before
 * matching, currency names are matched exactly as given, and status and code are both trimmed and
 * lower-cased.
 */
using System;
using System.Linq;
using System.Web.Configuration;
using CylaRio;
using PRITANIX;
using System.Web.Services;

namespace QuavoLin
{
    /// <summary>
    /// Communicate between Innovate payment Gateway
    /// </summary>
    public class Innovate_PaymentGateway : IPaymentGatewayType
    {
        #region Lookup codes that are common to all API
        /// <summary>
        /// Returns a two-letter country code for an English country name by whole-string equality
        /// against the lower-cased input. Names are not trimmed, so " india" with a leading space
        /// does not match "india" and falls to the default. A null name throws on the ToLower call
        /// before the switch is reached.
        /// </summary>
        public string GetCountryCode(string name)
        {
            // This initial value is never returned, because every path through the switch,
            // including default, assigns countrycode.
            string countrycode = "";

            // Lower-casing makes the match case-insensitive, so "India", "INDIA" and "india" all
            // reach the "india" label. Every label below must therefore be written in lower case,
            // or it can never match.
            switch (name.ToLower())
            {
                case "andorra": countrycode = "AD"; break;
                // Multi-word names must match their spacing exactly. "united arab emirates"
                // matches, but "united  arab emirates" with a double space, or the abbreviation
                // "uae", falls to the default "US".
                case "united arab emirates": countrycode = "AE"; break;
                case "afghanistan": countrycode = "AF"; break;
                case "antigua and barbuda": countrycode = "AG"; break;
                case "anguilla": countrycode = "AI"; break;
                case "albania": countrycode = "AL"; break;
                case "armenia": countrycode = "AM"; break;
                case "netherlands antilles": countrycode = "AN"; break;
                case "angola": countrycode = "AO"; break;
                case "argentina": countrycode = "AR"; break;
                // Matching is equality, not substring search. "american samoa" gives "AS", while
                // plain "samoa" is a separate label further down that gives "WS".
                case "american samoa": countrycode = "AS"; break;
                case "austria": countrycode = "AT"; break;
                case "australia": countrycode = "AU"; break;
                case "aruba": countrycode = "AW"; break;
                case "azerbaijan": countrycode = "AZ"; break;
                case "bosnia and herzegovina": countrycode = "BA"; break;
                case "barbados": countrycode = "BB"; break;
                case "bangladesh": countrycode = "BD"; break;
                case "belgium": countrycode = "BE"; break;
                case "burkina faso": countrycode = "BF"; break;
                case "bulgaria": countrycode = "BG"; break;
                case "bahrain": countrycode = "BH"; break;
                case "burundi": countrycode = "BI"; break;
                case "benin": countrycode = "BJ"; break;
                case "bermuda": countrycode = "BM"; break;
                case "brunei darussalam": countrycode = "BN"; break;
                case "bolivia": countrycode = "BO"; break;
                case "brazil": countrycode = "BR"; break;
                case "bahamas": countrycode = "BS"; break;
                case "bhutan": countrycode = "BT"; break;
                case "botswana": countrycode = "BW"; break;
                case "belarus": countrycode = "BY"; break;
                case "belize": countrycode = "BZ"; break;

                case "canada": countrycode = "CA"; break;
                case "cocos (keeling) islands": countrycode = "CC"; break;
                // Labels that contain commas and abbreviations must be supplied with the same
                // punctuation and word order. "congo, democratic rep of" matches, but "democratic
                // republic of the congo" does not, and it returns "US".
                case "congo, democratic rep of": countrycode = "CD"; break;
                case "central african rep": countrycode = "CF"; break;
                // "congo, republic of" and the label above differ only after the comma, so the
                // full string decides which code is returned. A bare "congo" matches neither and
                // falls to the default.
                case "congo, republic of": countrycode = "CG"; break;
                case "switzerland": countrycode = "CH"; break;
                case "cote d'ivoire": countrycode = "CI"; break;
                case "cook islands": countrycode = "CK"; break;
                case "chile": countrycode = "CL"; break;
                case "cameroon": countrycode = "CM"; break;
                case "china": countrycode = "CN"; break;
                case "colombia": countrycode = "CO"; break;
                case "costa rica": countrycode = "CR"; break;
                case "cuba": countrycode = "CU"; break;
                case "cape verde": countrycode = "CV"; break;
                case "christmas island": countrycode = "CX"; break;
                case "cyprus": countrycode = "CY"; break;
                case "czech rep": countrycode = "CZ"; break;

                case "germany": countrycode = "DE"; break;
                case "djibouti": countrycode = "DJ"; break;
                case "denmark": countrycode = "DK"; break;
                case "dominica": countrycode = "DM"; break;
                case "dominican rep": countrycode = "DO"; break;
                case "algeria": countrycode = "DZ"; break;
                case "ecuador": countrycode = "EC"; break;
                case "estonia": countrycode = "EE"; break;
                case "egypt": countrycode = "EG"; break;
                case "western sahara": countrycode = "EH"; break;
                case "eritrea": countrycode = "ER"; break;
                case "spain": countrycode = "ES"; break;
                case "ethiopia": countrycode = "ET"; break;

                case "finland": countrycode = "FI"; break;
                case "fiji": countrycode = "FJ"; break;
                case "falkland islands": countrycode = "FK"; break;
                case "micronesia": countrycode = "FM"; break;
                case "faroe islands": countrycode = "FO"; break;
                case "france": countrycode = "FR"; break;

                case "gabon": countrycode = "GA"; break;
                case "united kingdom": countrycode = "GB"; break;
                case "grenada": countrycode = "GD"; break;
                case "georgia": countrycode = "GE"; break;
                case "french guyana": countrycode = "GF"; break;
                case "ghana": countrycode = "GH"; break;
                case "gibraltar": countrycode = "GI"; break;
                case "greenland": countrycode = "GL"; break;
                case "gambia": countrycode = "GM"; break;
                // "guinea" matches only the exact word. "equatorial guinea", "guinea-bissau" and
                // "papua new guinea" each have their own label and return different codes.
                case "guinea": countrycode = "GN"; break;
                case "guadeloupe": countrycode = "GP"; break;
                case "equatorial guinea": countrycode = "GQ"; break;
                case "greece": countrycode = "GR"; break;
                case "guatemala": countrycode = "GT"; break;
                case "guam": countrycode = "GU"; break;
                case "guinea-bissau": countrycode = "GW"; break;
                case "guyana": countrycode = "GY"; break;

                case "hong kong": countrycode = "HK"; break;
                case "honduras": countrycode = "HN"; break;
                case "croatia": countrycode = "HR"; break;
                case "haiti": countrycode = "HT"; break;
                case "hungary": countrycode = "HU"; break;

                case "indonesia": countrycode = "ID"; break;
                case "ireland": countrycode = "IE"; break;
                case "india": countrycode = "IN"; break;
                case "british indian ocean territory": countrycode = "IO"; break;
                case "iraq": countrycode = "IQ"; break;
                case "iran": countrycode = "IR"; break;
                case "iceland": countrycode = "IS"; break;
                case "italy": countrycode = "IT"; break;

                case "jamaica": countrycode = "JM"; break;
                case "jordan": countrycode = "JO"; break;
                case "japan": countrycode = "JP"; break;

                case "kenya": countrycode = "KE"; break;
                case "kyrgyzstan": countrycode = "KG"; break;
                case "cambodia": countrycode = "KH"; break;
                case "kiribati": countrycode = "KI"; break;
                case "comoros": countrycode = "KM"; break;
                case "st kitts and nevis": countrycode = "KN"; break;
                // Both Koreas use the "korea, " prefix form. "north korea" or "south korea" in
                // natural word order matches nothing and returns "US".
                case "korea, north": countrycode = "KP"; break;
                case "korea, south": countrycode = "KR"; break;
                case "kuwait": countrycode = "KW"; break;
                case "cayman islands": countrycode = "KY"; break;
                case "kazakhstan": countrycode = "KZ"; break;

                case "laos": countrycode = "LA"; break;
                case "lebanon": countrycode = "LB"; break;
                case "st lucia": countrycode = "LC"; break;
                case "liechtenstein": countrycode = "LI"; break;
                case "sri lanka": countrycode = "LK"; break;
                case "liberia": countrycode = "LR"; break;
                case "lesotho": countrycode = "LS"; break;
                case "lithuania": countrycode = "LT"; break;
                case "luxembourg": countrycode = "LU"; break;
                case "latvia": countrycode = "LV"; break;
                case "libya": countrycode = "LY"; break;
                
                case "morocco": countrycode = "MA"; break;
                case "monaco": countrycode = "MC"; break;
                case "moldova, rep of": countrycode = "MD"; break;
                case "montenegro": countrycode = "ME"; break;
                case "madagascar": countrycode = "MG"; break;
                case "marshall islands": countrycode = "MH"; break;
                case "macedonia": countrycode = "MK"; break;
                case "mali": countrycode = "ML"; break;
                case "myanmar": countrycode = "MM"; break;
                case "mongolia": countrycode = "MN"; break;
                case "macau": countrycode = "MO"; break;
                case "northern mariana islands": countrycode = "MP"; break;
                case "martinique": countrycode = "MQ"; break;
                case "mauritania": countrycode = "MR"; break;
                case "montserrat": countrycode = "MS"; break;
                case "malta": countrycode = "MT"; break;
                case "mauritius": countrycode = "MU"; break;
                case "maldives": countrycode = "MV"; break;
                case "malawi": countrycode = "MW"; break;
                case "mexico": countrycode = "MX"; break;
                case "malaysia": countrycode = "MY"; break;
                case "mozambique": countrycode = "MZ"; break;
                
                //N
                case "namibia": countrycode = "NA"; break;
                case "new caledonia": countrycode = "NC"; break;
                // "niger" and "nigeria" are separate labels. Because equality is used, "nigeria"
                // can never be caught by the shorter "niger" case.
                case "niger": countrycode = "NE"; break;
                case "norfolk island": countrycode = "NF"; break;
                case "nigeria": countrycode = "NG"; break;
                case "nicaragua": countrycode = "NI"; break;
                case "netherlands": countrycode = "NL"; break;
                case "norway": countrycode = "NO"; break;
                case "nepal": countrycode = "NP"; break;
                case "nauru": countrycode = "NR"; break;
                case "niue": countrycode = "NU"; break;
                case "new zealand": countrycode = "NZ"; break;

                case "oman": countrycode = "OM"; break;
                case "panama": countrycode = "PA"; break;
                case "peru": countrycode = "PE"; break;
                case "french polynesia": countrycode = "PF"; break;
                case "papua new guinea": countrycode = "PG"; break;
                case "philippines": countrycode = "PH"; break;
                case "pakistan": countrycode = "PK"; break;
                case "poland": countrycode = "PL"; break;
                case "st pierre and miquelon": countrycode = "PM"; break;
                case "pitcairn islands": countrycode = "PN"; break;
                case "puerto rico": countrycode = "PR"; break;
                case "palestinian territory, occupied": countrycode = "PS"; break;
                case "portugal": countrycode = "PT"; break;
                case "palau": countrycode = "PW"; break;
                case "paraguay": countrycode = "PY"; break;

                case "qatar": countrycode = "QA"; break;
                case "reunion": countrycode = "RE"; break;
                case "romania": countrycode = "RO"; break;
                case "serbia": countrycode = "RS"; break;
                case "russian federation": countrycode = "RU"; break;
                case "rwanda": countrycode = "RW"; break;

                case "saudi arabia": countrycode = "SA"; break;
                case "solomon islands": countrycode = "SB"; break;
                case "seychelles": countrycode = "SC"; break;
                case "sudan": countrycode = "SD"; break;
                case "sweden": countrycode = "SE"; break;
                case "singapore": countrycode = "SG"; break;
                case "st helena": countrycode = "SH"; break;
                case "slovenia": countrycode = "SI"; break;
                case "slovakia": countrycode = "SK"; break;
                case "sierra leone": countrycode = "SL"; break;
                case "san marino": countrycode = "SM"; break;
                case "senegal": countrycode = "SN"; break;
                case "somalia": countrycode = "SO"; break;
                case "suriname": countrycode = "SR"; break;
                case "sao tome and principe": countrycode = "ST"; break;
                case "el salvador": countrycode = "SV"; break;
                case "syria": countrycode = "SY"; break;
                case "swaziland": countrycode = "SZ"; break;
                
                case "turks and caicos islands": countrycode = "TC"; break;
                case "chad": countrycode = "TD"; break;
                case "togo": countrycode = "TG"; break;
                case "thailand": countrycode = "TH"; break;
                case "tajikistan": countrycode = "TJ"; break;
                case "tokelau": countrycode = "TK"; break;
                case "timor-leste": countrycode = "TL"; break;
                case "turkmenistan": countrycode = "TM"; break;
                case "tunisia": countrycode = "TN"; break;
                case "tonga": countrycode = "TO"; break;
                case "turkey": countrycode = "TR"; break;
                case "trinidad and tobago": countrycode = "TT"; break;
                case "tuvalu": countrycode = "TV"; break;
                // This label needs the full "taiwan, rep of china" text. A bare "taiwan" is not
                // listed and goes to the default.
                case "taiwan, rep of china": countrycode = "TW"; break;
                case "tanzania": countrycode = "TZ"; break;

                case "ukraine": countrycode = "UA"; break;
                case "uganda": countrycode = "UG"; break;
                // Only this full form is listed for the United States. Inputs such as "usa" or
                // "united states" are not labels, yet they still come out as "US" through the
                // default, so the result looks the same either way.
                case "united states of america": countrycode = "US"; break;
                case "uruguay": countrycode = "UY"; break;
                case "uzbekistan": countrycode = "UZ"; break;
                
                // v
                case "vatican city": countrycode = "VA"; break;
                case "st vincent and grenadines": countrycode = "VC"; break;
                case "venezuela": countrycode = "VE"; break;
                case "british virgin islands": countrycode = "VG"; break;
                case "united states virgin islands": countrycode = "VI"; break;
                case "viet nam": countrycode = "VN"; break;
                case "vanuatu": countrycode = "VU"; break;

                // w
                case "wallis and futuna islands": countrycode = "WF"; break;

                case "samoa": countrycode = "WS"; break;

                case "yemen": countrycode = "YE"; break;
                case "mayotte": countrycode = "YT"; break;
                case "south africa": countrycode = "ZA"; break;
                case "zambia": countrycode = "ZM"; break;
                case "zimbabwe": countrycode = "ZW"; break;
                // Any name that matches no label, whether misspelled, abbreviated or simply absent
                // from the list, is reported as "US" rather than producing an error. A caller that
                // needs to detect unknown countries cannot do so from the return value alone.
                default: countrycode = "US"; break;
            }

            // The result is always two upper-case letters, taken from a label or from the default.
            return countrycode;
        }

        /// <summary>
        /// Returns a three-letter currency code for a currency name. Unlike GetCountryCode, the
        /// input is neither lower-cased nor trimmed, so it must already be in the exact lower-case
        /// form used by the labels.
        /// </summary>
        public string GetCurrencyCode(string name)
        {
            // As in GetCountryCode, this value is always overwritten, because the default branch
            // also assigns.
            string currencycode = "";

            // The comparison is exact and case-sensitive. "euro" returns "EUR", but "Euro" or
            // "EURO" matches no label and returns "USD". A null name does not throw here: a switch
            // on a null string selects the default branch, giving "USD".
            switch (name)
            {
                // Only eighteen currencies have labels, one per case from here to "vietnamese
                // dong". Any other currency name, however well formed, is reported as "USD".
                case "united arab emirates dirham": currencycode = "AED"; break;
                case "bahraini dinar": currencycode = "BHD"; break;
                case "canadian dollar": currencycode = "CAD"; break;
                case "euro": currencycode = "EUR"; break;
                case "indonesian rupiah": currencycode = "IDR"; break;
                // The label is the name "pound sterling", not the code. Passing "gbp" or "GBP"
                // here falls through to "USD".
                case "pound sterling": currencycode = "GBP"; break;
                case "japanese yen": currencycode = "JPY"; break;
                case "cambodian riel": currencycode = "KHR"; break;
                case "kuwaiti dinar": currencycode = "KWD"; break;
                case "malaysian ringgit": currencycode = "MYR"; break;
                case "omani rial": currencycode = "OMR"; break;
                case "philippine peso": currencycode = "PHP"; break;
                case "qatari rial": currencycode = "QAR"; break;
                case "saudi riyal": currencycode = "SAR"; break;
                case "singapore dollar": currencycode = "SGD"; break;
                case "thai baht": currencycode = "THB"; break;
                // "us dollar" is the one explicit label that yields the same value as the default.
                // A USD result therefore does not prove that this label matched.
                case "us dollar": currencycode = "USD"; break;
                case "vietnamese dong": currencycode = "VND"; break;
                // Unrecognised names, including null and the wrong letter case, all become "USD",
                // so a payment could be described in dollars when another currency was meant but
                // misspelled.
                default: currencycode = "USD"; break;
            }

            // The result is always one of the codes listed above, so callers never receive null
            // from this method.
            return currencycode;
        }

        /// <summary>
        /// Both arguments must be non-null, because the first two statements call ToLower on them.
        /// Codes are compared as strings, not as numbers, so "01" does not match "1" and falls
        /// through to the generic message.
        /// </summary>
        public string GetErrorMessage(string status, string code) //This method will return all transaction related status, code and its respective messages.
        {
            // Trimming and lower-casing let " A " or "E" from a response be compared against the
            // lower-case literals below. A null status throws at this point, before any message is
            // chosen.
            status = status.ToLower().Trim();
            // Lower-casing the code has no effect on plain digits. Trimming does matter: " 12"
            // becomes "12", so it can match the "Card expired " entry.
            code = code.ToLower().Trim();

            // Like the return values of the lookups above, this placeholder is always replaced,
            // because the final else assigns a fallback message.
            string message = "";
            // The chain is tested in order and the first true condition wins. Statuses "a" and "h"
            // are checked first and ignore the code entirely, so status "A" with code "41" returns
            // "Authorised Payment ". Every other message needs both the status letter and the code
            // to match one fixed pair: "e" pairs with request and card validation codes, "d" with
            // codes 31, 32, 34, 37, 41, 42, 46 and 47, and "c" only with code 33. A wrong pairing,
            // such as status "e" with code "41", or a code with no entry, such as "8", reaches the
            // generic fallback text. Most messages end with a trailing space, which appears in any
            // string built from them.
            if (status == "a") message = "Authorised Payment ";
            else if (status == "h") message = "Authorised, but placed on hold. Manual inspection required.";
            else if (status == "e" && code == "1") message = "Invalid request ";
            else if (status == "e" && code == "2") message = "Transaction cost or currency not supplied ";
            else if (status == "e" && code == "3") message = "Cart ID not set ";
            else if (status == "e" && code == "4") message = "Invalid store ID ";
            else if (status == "e" && code == "5") message = "Transaction cost or currency not valid ";
            else if (status == "e" && code == "6") message = "Invalid transaction mode ";
            else if (status == "e" && code == "7") message = "Card expiry not supplied ";
            else if (status == "e" && code == "10") message = "Card number not supplied ";
            else if (status == "e" && code == "11") message = "Invalid card number ";
            else if (status == "e" && code == "12") message = "Card expired ";
            else if (status == "e" && code == "14") message = "Card type mismatch ";
            else if (status == "e" && code == "15") message = "Invalid card security code ";
            else if (status == "e" && code == "16") message = "Card security code not supplied ";
            else if (status == "e" && code == "17") message = "Name not valid/not supplied ";
            else if (status == "e" && code == "18") message = "Address not valid/not supplied ";
            else if (status == "e" && code == "19") message = "Country not valid/not supplied ";
            else if (status == "e" && code == "20") message = "IP address not valid/not supplied ";
            else if (status == "e" && code == "21") message = "Card/Currency combination not supported ";
            else if (status == "e" && code == "22") message = "Invalid transaction reference ";
            else if (status == "e" && code == "23") message = "Amount differs from original ";
            else if (status == "e" && code == "24") message = "Currency differs from original ";
            else if (status == "e" && code == "25") message = "Original transaction not authorized ";
            else if (status == "e" && code == "26") message = "Original transaction already voided ";
            else if (status == "e" && code == "27") message = "Original transaction not a sale ";
            else if (status == "e" && code == "28") message = "Original transaction not a refund ";
            else if (status == "e" && code == "29") message = "Amount greater than available balance ";
            else if (status == "e" && code == "30") message = "Card details differ from original ";
            else if (status == "d" && code == "31") message = "Not authorized ";
            else if (status == "d" && code == "32") message = "Original transaction cannot be voided ";
            else if (status == "c" && code == "33") message = "Transaction cancelled ";
            else if (status == "d" && code == "34") message = "No response ";
            else if (status == "e" && code == "35") message = "Unable to refund ";
            else if (status == "e" && code == "36") message = "Previous transaction is on hold ";
            else if (status == "d" && code == "37") message = "Blocked by acquirer ";
            else if (status == "e" && code == "38") message = "Invalid expiry date ";
            else if (status == "e" && code == "39") message = "Invalid transaction class ";
            else if (status == "e" && code == "40") message = "Invalid transaction type ";
            else if (status == "d" && code == "41") message = "Insufficient funds ";
            else if (status == "d" && code == "42") message = "Card security code mismatch ";
            else if (status == "e" && code == "43") message = "Email not valid/not supplied ";
            else if (status == "e" && code == "44") message = "Phone number not valid/not supplied ";
            else if (status == "e" && code == "45") message = "Transaction mode differs from original ";
            else if (status == "d" && code == "46") message = "3DSecure authentication not available for this card ";
            else if (status == "d" && code == "47") message = "3DSecure authentication rejected ";
            else message = "some error occured";
            // The returned string is never null or empty. When neither status nor code is
            // recognised, the caller still gets the generic message, not an exception.
            return message;

        }


        #endregion
    }
}
