/*
 * Holds one effect library in memory: descriptive text fields and a password, a shell library, a
 * pattern library, a list of name/value user information entries, and a list of custom particles.
 * The constructor creates each collection, and callers reach them through lookups by name or by
 * index; name lookups scan in order and the first match wins. Clear empties only the shell and
 * pattern libraries, so the text fields, user information and custom particles stay as they were.
 * Dispose follows the standard pattern, but Cleanup has no work to do.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Data.OleDb;
using BrilaTix;

namespace BrilaTix
{
    /// <summary>
    /// Pairs an effect name with its EFFECT_TYPE. The parameterless form starts with an empty name
    /// and type NONE.
    /// </summary>
    public class EffectDescription
    {
        public string name;
        public EFFECT_TYPE type;

        public EffectDescription(string _name, EFFECT_TYPE _type)
        {
            name = _name;
            type = _type;
        }

        public EffectDescription()
        {
            name = "";
            type = EFFECT_TYPE.NONE;
        }
    }

    public class EffectLibrary : IDisposable
    {
        string path;
        string name;
        string author;
        string description;

        string password;

        ShellLibrary shellLibrary;
        PatternLibrary patternLibrary;

        /// <summary>
        /// Holds UserInformation objects. SetUserInformation is the only member here that adds
        /// entries, and it updates an existing entry in place, so names stay unique under
        /// case-sensitive comparison.
        /// </summary>
        ArrayList userInformationList;
        private List<CustomParticle> customParticles;

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void Cleanup() {
            return;
        }
        public EffectLibrary() {
            path = "";
            name = "";
            author = "";
            description = "";
            password = "";

            shellLibrary = new ShellLibrary();
            patternLibrary = new PatternLibrary();

            userInformationList = new ArrayList();
            customParticles = new List<CustomParticle>();
        }

        public void Clear()
        {
            shellLibrary.Clear();
            patternLibrary.Clear();
        }

        // Property User Information
        public string GetUserInformation(string name)
        {
            // Uses case-sensitive comparison. An unknown name yields an empty string, so an entry
            // whose value is empty looks the same as a missing one.
            for (int i=0 ; i<userInformationList.Count ; i++) {
                UserInformation info = userInformationList[i] as UserInformation;
                if (System.String.Compare(info.name, name)==0) {
                    return info.value;
                }
            }
            return "";
        }

        public void SetUserInformation(string name, string value)
        {
            UserInformation info;

            // Check if we already have an information with that name
            for (int i=0 ; i<userInformationList.Count ; i++) {
                info = userInformationList[i] as UserInformation;
                if (System.String.Compare(info.name, name)==0) {
                    info.value = value;
                    return;
                }
            }

            // We dont have the information, add a new
            info = new UserInformation();
            info.name = name;
            info.value = value;
            userInformationList.Add(info);
        }

        public void DeleteUserInformation(string name)
        {
            // Removes only the first matching entry; an unknown name is ignored.
            for (int i=0 ; i<userInformationList.Count ; i++) {
                UserInformation userInformation = userInformationList[i] as UserInformation;
                if (System.String.Compare(userInformation.name, name)==0) {
                    userInformationList.RemoveAt(i);
                    break;
                }
            }
        }

        // Properties
        public string Path 
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }
        public string Name 
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        public string Author 
        {
            get
            {
                return author;
            }
            set
            {
                author = value;
            }
        }
        public string Description 
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        public string Password 
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }

        public ShellLibrary ShellLibrary
        {
            get
            {
                return shellLibrary;
            }
        }
        public PatternLibrary PatternLibrary
        {
            get
            {
                return patternLibrary;
            }
        }

        public int CustomParticleCount
        {
            get { return customParticles.Count; }
        }

        /// <summary>
        /// C# requires all indexers of a type to share one IndexerName, so both overloads use
        /// CustomParticles.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("CustomParticles")]
        public CustomParticle this[string str]
        {
            get
            {
                    for (int i = 0 ; i < customParticles.Count ; i++) {
                        // Matches with string.Equals, which is ordinal and case-sensitive. Returns
                        // null when no particle has that name.
                        if (customParticles[i].name.Equals(str)) {
                            return customParticles[i];
                        }
                    }

                return null;
            }
        }

        [System.Runtime.CompilerServices.IndexerName("CustomParticles")]
        public CustomParticle this[int index]
        {
            get
            {
                // Unlike the name lookup, an out-of-range index throws ArgumentOutOfRangeException
                // from List.
                return customParticles[index];
            }
        }

        public void AddCustomParticle(CustomParticle particle)
        {
            // There is no duplicate-name check. If two particles share a name, the name indexer
            // and RemoveCustomParticle(string) reach only the first one.
            customParticles.Add(particle);
        }

        public void RemoveCustomParticle(string name)
        {
            for (int i = 0 ; i < customParticles.Count ; i++) {
                if (customParticles[i].name.Equals(name)) {
                    customParticles.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// The index is not range-checked, so List throws for a bad index.
        /// </summary>
        public void RemoveCustomParticle(int index)
        {
            customParticles.RemoveAt(index);
        }

        protected virtual void Dispose(bool disposing) {
            if (disposing) {
              Cleanup();
            }
          }
        }
}
