using System;

namespace CtiCommon
{
    public class MethodsTools
    {
        /// <summary>
        /// Génère une commande au format de l'application AppliPcb à destination du soft CTI
        /// </summary>
        /// <param name="opcode">Code de la commande</param>
        /// <param name="parameters">Tableau des paramètres de la commande</param>
        /// <returns>Chaine : la conconténation du code opérateur et des paramètres</returns>
        public static string GetMessageCommand(EventsFromCtiServer opcode, string[] parameters)
        {
            // Each frame starts with the start-of-text control character and the digit 1, then a
            // three-digit length, then the body.
            string debut = Convert.ToChar(02).ToString() + "1";
            /*Le premier caractere de debut "02" represente le caractere de controle start of text : 02*/
            string msg = ((int)opcode).ToString("00") + '|';
            // Every parameter, including the last, is followed by a pipe, so an empty array leaves
            // just the opcode and one pipe.
            for (int i = 0; i < parameters.Length; i++)
            {
                msg += parameters[i] + '|';
            }
            // The length counts only the body (opcode, pipes and parameters), not the header. An
            // opcode 4 with parameter "123" gives body "04|123|", so the frame is STX "1007"
            // followed by that body. Bodies of 1000 characters or more overflow the three-digit
            // field.
            return debut + msg.Length.ToString("000") + msg;
        }

        public static string GetMessageCommand(MethodsToCtiServer opcode, params string[] parameters)
        {
            string debut = Convert.ToChar(02).ToString() + "1";
            /*Le premier caractere de debut "02" represente le caractere de controle start of text : 02*/
            string msg = ((int)opcode).ToString("00") + '|';
            for (int i = 0; i < parameters.Length; i++)
            {
                msg += parameters[i] + '|';
            }
            return debut + msg.Length.ToString("000") + msg;
        }

        /// <summary>
        /// Joins the fields from first_offset onward with pipes. If first_offset is at or past the
        /// end, the result is an empty string.
        /// </summary>
        public static string GetRemainingParams(string[] fields, int first_offset)
        {
            string ret = "";
            for (int i = first_offset; i < fields.Length; i++)
            {
                ret += "|" + fields[i];
            }
            return ret.Length > 0 ? ret.Substring(1) : ret;
        }
    }
}
