/*
 * Keeps a list of player profiles and one loaded profile's key/value data, stored as hex-encoded,
 * AES-encrypted JSON files under Core.APPLICATION_SAVES_PATH. An index file, UserProfilesInfo.txt,
 * holds the "users" array of id/name pairs, the "currentPlayerId" and the "idGenerator" counter,
 * while each player's data lives in "<id>.txt". loadUserProfilesInfo, or createUserProfilesInfo
 * when the index is missing, must run before the player list methods, because they read myUsers.
 * changePlayer then loads the chosen player's file into myCurrentUserProfile, the typed get and
 * set methods read and change that in memory, and save writes it back through a temporary file
 * that is checked before it replaces the old one. Every file goes through encrypt and decrypt,
 * which share the AES engines built in the constructor.
 */
using System;
using System.IO;
using ni.algo.crypto;
using ni.exceptions;
using ni.serialization;
using ni.utils.color;
using ni.utils.file;
using UnityEngine;


namespace ni.user
{    

    public class UserProfile
    {

        /// <summary>
        /// Next number used to form "profile&lt;N&gt;" ids; it is loaded from and written back to
        /// "idGenerator".
        /// </summary>
        private int myId;
        private JsonSerializer myUserProfilesInfo = new JsonSerializer();
        /// <summary>
        /// The "users" array inside myUserProfilesInfo, so adding or removing items here changes
        /// what saveUserProfilesInfo writes; it is null until the index is loaded or created.
        /// </summary>
        private JsonSerializer.Array myUsers;
        /// <summary>
        /// Id of the player whose data is in myCurrentUserProfile; only changePlayer sets it, and
        /// it names that player's .txt, .tmp and .back files.
        /// </summary>
        private string myCurrentPlayerId;
        private JsonSerializer myCurrentUserProfile = new JsonSerializer();

        private int[][] aesDecryptionKey;
        private int[][] aesEncryptionKey;
        /// <summary>
        /// One engine per direction, both initialised once in the constructor and reused for every
        /// file read or written.
        /// </summary>
        private AESEngine encoder = new AESEngine();
        private AESEngine decoder = new AESEngine();

        public UserProfile()
        {
            // The 32-byte key is rebuilt identically on every construction, so files written by
            // one instance decrypt in any other.
            var keyBytes = new byte[32];
            for (var i = 0; i < keyBytes.Length; i++)
            {
                keyBytes[i] = (byte) i;
            }
            // A separate working key is derived for each direction, the boolean selecting
            // encryption or decryption, and each engine is initialised with the matching one.
            aesDecryptionKey = AESEngine.generateWorkingKey(keyBytes, false);
            aesEncryptionKey = AESEngine.generateWorkingKey(keyBytes, true);
            decoder.init(false, aesDecryptionKey);
            encoder.init(true, aesEncryptionKey);
        }


        // build in value
        public void setInt(string propName, int value)
        {
            myCurrentUserProfile.add(propName, value);
        }

        /// <summary>
        /// The single-argument getters pass 0, 0, false or an empty string to JsonSerializer as the
        /// default.
        /// </summary>
        public int getInt(string propName)
        {
            return myCurrentUserProfile.getInt(propName, 0);
        }

        public int getInt(string propName, int defaultValue)
        {
            return myCurrentUserProfile.getInt(propName, defaultValue);
        }

        public void setFloat(string propName, float value)
        {
            myCurrentUserProfile.add(propName, value);
        }

        public float getFloat(string propName)
        {
            return myCurrentUserProfile.getFloat(propName, 0);
        }

        public float getFloat(string propName, float defaultValue)
        {
            return myCurrentUserProfile.getFloat(propName, defaultValue);
        }

        public void setBool(string propName, bool value)
        {
            myCurrentUserProfile.add(propName, value);
        }

        public bool getBool(string propName)
        {
            return myCurrentUserProfile.getBool(propName, false);
        }

        public bool getBool(string propName, bool defaultValue)
        {
            return myCurrentUserProfile.getBool(propName, defaultValue);
        }

        public void setString(string propName, string value)
        {
            myCurrentUserProfile.add(propName, value);
        }

        public string getString(string propName)
        {
            return myCurrentUserProfile.getString(propName, string.Empty);
        }

        public string getString(string propName, string defaultValue)
        {
            return myCurrentUserProfile.getString(propName, defaultValue);
        }


        public void loadCurrentUser()
        {
        }



        /// <summary>
        /// Returns 0 instead of reading myUsers when the index has not been loaded;
        /// isUserProfilesInfoLoaded tests the same null.
        /// </summary>
        public int getPlayersCount()
        {
            if (myUsers == null)
            {
                return 0;
            }
            return myUsers.size();
        }

        /// <summary>
        /// The index is a position in the "users" array, counted by getPlayersCount; a missing
        /// field gives an empty string.
        /// </summary>
        public string getPlayerName(int index)
        {
            return myUsers.getItem(index).getString("name", string.Empty);
        }

        public string getPlayerId(int index)
        {
            return myUsers.getItem(index).getString("id", string.Empty);
        }

        public string getCurrentPlayerName()
        {
            // Reads the stored "currentPlayerId" rather than myCurrentPlayerId, so it reflects the
            // index file even before changePlayer has run; myUsers must already be set.
            var currentPlayerId = myUserProfilesInfo.getString("currentPlayerId", string.Empty);
            for (var i = 0; i < myUsers.size(); i++)
            {
                if (getPlayerId(i) == currentPlayerId)
                {
                    return getPlayerName(i);
                }
            }
            return string.Empty;
        }

        public int getCurrentPlayerIndex()
        {
            // Same linear search as getCurrentPlayerName, but it falls back to 0, the first entry,
            // when the stored id matches no player.
            var currentPlayerId = myUserProfilesInfo.getString("currentPlayerId", string.Empty);
            for (var i = 0; i < myUsers.size(); i++)
            {
                if (getPlayerId(i) == currentPlayerId)
                {
                    return i;
                }
            }
            return 0;
        }


        public void changePlayer(int index)
        {
            // myCurrentPlayerId starts null and getPlayerId returns at least an empty string, so
            // the first call always goes on.
            if (myCurrentPlayerId == getPlayerId(index))
            {
                return;
            }

            myCurrentPlayerId = getPlayerId(index);
            // The new id is saved to the index before load, and ChangePlayerEvent fires only after
            // load, so listeners see the new player's data; if load throws, no event fires.
            myUserProfilesInfo.add("currentPlayerId", myCurrentPlayerId); 
            saveUserProfilesInfo();
            load();
            Core.eventRouter.fireEvent(new ChangePlayerEvent(index));
        }


        public void deletePlayer(int index)
        {
            // The file is deleted before the entry is removed because its path is built from the
            // entry's id; a missing file is only logged.
            var playerFilePath = Core.APPLICATION_SAVES_PATH + "/" + getPlayerId(index) + ".txt";
            if (File.Exists(playerFilePath))
            {
                File.Delete(playerFilePath);
                log.i("blue", "core", "Delete user profile: " + playerFilePath);
            }
            else
            {
                log.i("blue", "core", "User profile for delete not found: " + playerFilePath);
            }
            // Removal shifts later players down one index; the index file is saved before
            // DeletePlayerEvent is fired with the old index.
            myUsers.removeItem(index);
            saveUserProfilesInfo();
            Core.eventRouter.fireEvent(new DeletePlayerEvent(index));
        }


        /// returns: 
        /// true if successful
        /// false if user with the same name already exists
        public bool createUserProfile(string userName)
        {
            for (var i = 0; i < myUsers.size(); i++)
            {
                // Names are compared with exact, case-sensitive string equality.
                if (myUsers.getItem(i).getString("name", string.Empty) == userName)
                {
                    //already exists
                    return false;
                }
            }

            string newId;
            string filePath;
            // Advances myId past any existing file: with myId at 3 and profile3.txt present,
            // profile4 is chosen and myId ends at 5, which is what gets stored as "idGenerator".
            do
            {
                newId = "profile" + myId;
                filePath = Core.APPLICATION_SAVES_PATH + "/" + newId + ".txt";
                myId++;
            } while (File.Exists(filePath));

            // Each new player starts with an encrypted empty JSON object on disk, which also gives
            // save an existing .txt for File.Replace.
            const string json = @"{}";
            var data = new JsonSerializer();
            data.unSerialize(json);
            TextFile file = new TextFile(filePath);
            file.write(encrypt(data.serialize()));

            // The counter and new entry are persisted only by the saveUserProfilesInfo call below;
            // the new player is not made current.
            myUserProfilesInfo.add("idGenerator", "" + myId);
            var userData = myUsers.addItem();
            userData.add("id", newId);
            userData.add("name", userName);
            saveUserProfilesInfo();

            return true;
        }


        public void saveUserProfilesInfo()
        {
            // CreateDirectory leaves an existing folder as it is, so every save can call it.
            Directory.CreateDirectory(Core.APPLICATION_SAVES_PATH);
            var filePath = Core.APPLICATION_SAVES_PATH + "/UserProfilesInfo.txt";
            TextFile file = new TextFile(filePath);
            file.write(encrypt(myUserProfilesInfo.serialize()));
        }

        public bool isUserProfilesInfoLoaded()
        {
            return myUsers != null;
        }
        
        public void loadUserProfilesInfo()
        {
            Directory.CreateDirectory(Core.APPLICATION_SAVES_PATH);
            string filePath = Core.APPLICATION_SAVES_PATH + "/UserProfilesInfo.txt";

            log.i("blue", "core", "Load user profiles info: " + filePath);

            TextFile file = new TextFile(filePath);
            if (!file.exists())
            {
                // A missing index is not treated as an error: a fresh one is created, which also
                // deletes leftover profile files.
                Debug.LogWarning("File " + filePath + " is not exists");
                createUserProfilesInfo();
                return;
            }

            String content;
            String encodedString = file.read().Trim();
            // decrypt throws IllegalArgumentException for text that is not even-length uppercase
            // hex; nothing here catches it.
            content = decrypt(encodedString);

            Debug.Log("content: " + content);

            myUserProfilesInfo = new JsonSerializer();
            myUserProfilesInfo.unSerialize(content);
            if (!myUserProfilesInfo.validate())
            {
                throw new IllegalStateException("Error while unserializing user profiles info");
            }

            // An index without a "users" array gets an empty one, so myUsers is never null after
            // loading.
            myUsers = myUserProfilesInfo.getArray("users");
            if (myUsers == null)
            {
                myUsers = myUserProfilesInfo.addArray("users", null);
            }

            // Saving right after loading writes back any "users" array added above, encrypted
            // again.
            myId = myUserProfilesInfo.getInt("idGenerator", 0);
            saveUserProfilesInfo();
        }


        public void createUserProfilesInfo()
        {
            log.i("blue", "core", "Create user profiles info");

            //init myUserProfilesInfo
            string json = @"{ ""idGenerator"" : ""0"" }";

            myUserProfilesInfo = new JsonSerializer();
            myUserProfilesInfo.unSerialize(json);
            myUsers = myUserProfilesInfo.addArray("users", null);

            myId = 0;
            // Per-player files from earlier sessions are removed because the new index lists no
            // players and ids restart at profile0.
            FileUtils.deleteFiles(Core.APPLICATION_SAVES_PATH, "profile*.txt|profile*.tmp");
            saveUserProfilesInfo();
        }


        private void load()
        {
            // Only logs each .txt file in the saves folder; the list is not used further.
            var allFiles = Directory.GetFiles(Core.APPLICATION_SAVES_PATH + "/", "*.txt");
            for (var i = 0; i < allFiles.Length; i++)
            {
                Debug.Log("PROFILE: " + allFiles[i]);
            }

            var playerFilePath = Core.APPLICATION_SAVES_PATH + "/" + myCurrentPlayerId + ".txt";

            log.i("blue", "core", "Load user profile: " + playerFilePath);

            // _readContent throws IllegalStateException, before the try below, if the file is
            // missing or cannot be decrypted.
            var content = _readContent(playerFilePath);

            try
            {
                // unSerialize refills the existing myCurrentUserProfile object. The
                // IllegalStateException from a failed validate is itself caught below, registered
                // with the error manager and replaced by a new one with the same message.
                myCurrentUserProfile.unSerialize(content);
                if (!myCurrentUserProfile.validate())
                {
                    throw new IllegalStateException("Error while unserializing user profile: " + myCurrentPlayerId);
                }
            }
            catch (Exception e)
            {
                Core.errorManager.registerException(e);
                throw new IllegalStateException("Error while unserializing user profile: " + myCurrentPlayerId);
            }
        }


        /// <summary>
        /// Shared by load and save; its decrypt error message names myCurrentPlayerId, whichever
        /// file was read.
        /// </summary>
        private String _readContent(String filePath)
        {
            TextFile file = new TextFile(filePath);
            if (!file.exists())
            {
                throw new IllegalStateException("File " + filePath + " is not exists");
            }

            String content;
            String encodedString = file.read().Trim();
            try
            {
                 content = decrypt(encodedString);
            }
            catch (Exception)
            {
                throw new IllegalStateException("Error while decrypting user profile: " + myCurrentPlayerId);
            }

            Debug.Log("content: " + content);

            return content;
        }

        public void clear()
        {
            // Empties only the in-memory data; the player's file keeps its content until save.
            myCurrentUserProfile.unSerialize("{}");
        }

        public void save()
        {
            Directory.CreateDirectory(Core.APPLICATION_SAVES_PATH);
            string tmpFilePath = Core.APPLICATION_SAVES_PATH + "/" + myCurrentPlayerId + ".tmp";
            TextFile file = new TextFile(tmpFilePath);
            string content = myCurrentUserProfile.serialize();
            file.write(encrypt(content));

            // The temp file is read back and decrypted, and only when the text round-trips
            // unchanged does it replace the real file.
            string readedContent = _readContent(tmpFilePath);
            if (readedContent == content)
            {
                string normalFilePath = Core.APPLICATION_SAVES_PATH + "/" + myCurrentPlayerId + ".txt";
                string backFilePath = Core.APPLICATION_SAVES_PATH + "/" + myCurrentPlayerId + ".back";
                // File.Replace moves "<id>.tmp" over "<id>.txt", which must already exist, keeping
                // the old content as "<id>.back", which is then deleted.
                File.Replace(tmpFilePath, normalFilePath, backFilePath);
                File.Delete(backFilePath);
            }
            else 
            {
                // On mismatch only a log line is written; the .tmp stays and the .txt is
                // untouched.
                Debug.Log("Save user profile error");
            }
        }

        private byte[] _encrypt(string message)
        {
            var messageBytes = System.Text.Encoding.UTF8.GetBytes(message);
            // The buffer is sized by the engine from the UTF-8 byte count, not the character
            // count.
            int bufferSize = encoder.getOutputSize(messageBytes.Length);
            var buffer = new byte[bufferSize];
            encoder.processBytes(messageBytes, 0, messageBytes.Length, buffer, 0);

            return buffer;
        }

        private string _decrypt(byte[] buffer)
        {
            var maxlen = decoder.getOutputSize(buffer.Length);
            var decrypted = new byte[maxlen];
            // Only the first len bytes, as reported by processBytes, are decoded, so unused space
            // at the end of the buffer is dropped.
            var len = decoder.processBytes(buffer, 0, buffer.Length, decrypted, 0);
            var message = System.Text.Encoding.UTF8.GetString(decrypted, 0, len);
            return message;
        }

        public string encrypt(string message)
        {
            var buffer = _encrypt(message);

            var codedStr = string.Empty;

            // Each byte becomes its ColorUtil.toHex text, concatenated; decrypt reads the result
            // back two characters at a time.
            for (var i = 0; i < buffer.Length; i++)
            {
                codedStr += ColorUtil.toHex(buffer[i]);
            }

            return codedStr;
        }

        public string decrypt(string message)
        {
            // An empty string skips the checks and gives a zero-length byte array to _decrypt.
            // Otherwise the length must be even and every character must be 0-9 or uppercase A-F,
            // so lowercase hex is rejected.
            if (message.Length > 0)
            {
                if (message.Length % 2 != 0 ||
                    !System.Text.RegularExpressions.Regex.IsMatch(message, @"^[A-F0-9]+$"))
                {
                    throw new IllegalArgumentException("wrong encrypted string");
                }
            }

            byte[] bytes = new byte[message.Length / 2];
            // Example: "0AFF" fills bytes[0] from "0A" and bytes[1] from "FF".
            for (var i = 0; i < message.Length; i+=2)
            {
                bytes[i / 2] = ColorUtil.byteFromHex(message.Substring(i, 2));
            }

            return _decrypt(bytes);
        }
    }
}
