// Stand-in for the host program's luminaire data tools (Dial.Dialux.LuminaireDataTools): what
// the plug-in sends lands in HostProject, where it can be read back. Not the host itself.
using System.Collections.Generic;
using Structure;

namespace Dial.Dialux.LuminaireDataTools
{
    /// <summary>
    /// The host's project: the luminaires sent to it.
    /// </summary>
    public static class HostProject
    {
        public static List<Article> Luminaires { get; } = new List<Article>();
    }

    /// <summary>
    /// Turns articles into luminaires of the host's project.
    /// </summary>
    public static class ULDEngine
    {
        /// <summary>
        /// An article without photometry data can't become a luminaire.
        /// </summary>
        public static bool HasArticleInvalidPhotometries(Article article)
        {
            return article.Photometry == null || article.Photometry.Length == 0;
        }

        public static void CreateULDAndSendToProject(Article article)
        {
            lock (HostProject.Luminaires)
            {
                HostProject.Luminaires.Add(article);
            }
        }
    }

    /// <summary>
    /// Creates a luminaire from a stored one and sends it to the host's project.
    /// </summary>
    public interface ULDCreator
    {
        void CreateFromSafearray(byte[] data);

        void SendToProject();
    }

    /// <summary>
    /// Reads luminaires stored as articles in XML.
    /// </summary>
    public class ULDCreatorClass : ULDCreator
    {
        private Article _luminaire;

        void ULDCreator.CreateFromSafearray(byte[] data)
        {
            _luminaire = (Article)Helper.Deserialize(data);
        }

        void ULDCreator.SendToProject()
        {
            ULDEngine.CreateULDAndSendToProject(_luminaire);
        }
    }
}
