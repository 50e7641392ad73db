/*
 * Stores bookmarks in a local SQLite database for offline use, kept per logged-in user. The
 * constructor opens the database at the given path, refuses to continue without an authorisation
 * token and creates the Bookmark table. Search, ById and Exists run inside db.Transaction and pass
 * through AppendUserQuery, which adds a filter on the current user's id, so they see only that
 * user's rows. Save uses Exists to choose between update and insert, and DeleteById looks the
 * bookmark up with ById before deleting it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.SQLite;
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Services
{
    /// <summary>
    /// Offline Implementation
    /// </summary>
    public class BookmarksServiceLocal : ServiceBase, IBookmarksService
    {


        private IServiceFactory factory;
        private SQLiteFluent db;

        /// <summary>
        /// Unlike the remote service, this getter returns null without throwing, so the constructor
        /// does the null check itself.
        /// </summary>
        public string AuthorisationToken
        {
            get { return factory.Users.AuthorisationToken; }
        }

        public BookmarksServiceLocal(IServiceFactory factory, string dbPath)
        {
            this.factory = factory;
            db = new SQLiteFluent(dbPath);
            if (AuthorisationToken == null)
            {
                throw new NotAuthorizedServiceException("Bookmarks Service can be used only when loged in");
            }
            db.Transaction(conn =>
            {
              return  conn.CreateTable<Bookmark>();
            });
        }    


        #region IBookmarksService Members

        public List<Bookmark> SearchBookmarks(SearchCriteria criteria)
        {
            return db.Transaction(conn =>
            {
                // The search text is wrapped in % wildcards for LIKE, so "sea" becomes "%sea%" and
                // matches any name containing it. This argument must be added before the user id
                // that AppendUserQuery adds.
                var args = new List<object> { "%" + criteria.SearchString + "%" };
                var q = "select * from Bookmark where BookmarkName like ?";
                q = AppendUserQuery(q, args);
                return conn.Query<Bookmark>(q, args.ToArray());
            });
      
        }

        /// <summary>
        /// Appends " and UserId=?" and pushes the current user's id onto args. Callers must already
        /// have a where clause and must add their own arguments first, because placeholders bind in
        /// order.
        /// </summary>
        private string AppendUserQuery(string q, List<object> args)
        {
            var usr = factory.Users.GetUser();
            q += " and UserId=?";
            args.Add(usr.Id);
            return q;
        }


        public List<Bookmark> GetBookmarksByIssueAndPage(int issueId, int pageNumber)
        {
            return db.Transaction(conn =>
            {
                var args = new List<object>();
                // Issue and page numbers are written straight into the SQL text, and only the user
                // id is bound as a parameter.
                string q = string.Format("select * from Bookmark where IssueId={0} AND PageNumber={1}", issueId, pageNumber);
                q = AppendUserQuery(q, args);
                return conn.Query<Bookmark>(q, args.ToArray()).ToList();
            });
        }

        #endregion


        #region IBookmarksService Members


        public Bookmark ById(object id)
        {
            return db.Transaction(conn =>
            {
                try
                {
                    var args = new List<object> { Convert.ToString(id) };
                    string q = "select * from Bookmark where Id=?";
                    q = AppendUserQuery(q, args);
                    var bookmarks = conn.Query<Bookmark>(q, args.ToArray());
                    // First throws InvalidOperationException when no row matches this id for this
                    // user. The catch turns that into IdentifierDoesNotExistsException with the id
                    // in the message.
                    return bookmarks.First();
                }
                catch (System.InvalidOperationException e)
                {
                    throw new IdentifierDoesNotExistsException("Bookmark with #" + id + " does not exists");
                }
            });

        }

        #endregion

        private bool Exists(Bookmark bookmark)
        {

            return db.Transaction(conn =>
            {
                // A null Id is bound as an empty string. The result is true when at least one row
                // with this Id belongs to the current user.
                var args = new List<object> { bookmark.Id ?? "" };
                string q = "select * from Bookmark where Id=?";
                q = AppendUserQuery(q, args);
               var books = conn.Query<Bookmark>(q, args.ToArray());
               return books.Count > 0;
            });
        }
        #region IBookmarksService Members


        public List<Bookmark> GetUsersBookmarks()
        {
            // The user is fetched once, before the transaction, and the LINQ filter compares each
            // row against that user's Id.
            User usr = factory.Users.GetUser();
            return db.Transaction(conn => conn.Table<Bookmark>().Where(b => b.UserId == usr.Id).ToList());
        }

        #endregion

        #region IEditEnabled<Bookmark> Members

        public Bookmark Save(Bookmark bookmark)
        {
            // Existence is checked before UserId is overwritten, and in its own transaction,
            // separate from the write below.
            var bExists = Exists(bookmark);
            bookmark.UserId = factory.Users.GetUser().Id;
            return db.Transaction(conn =>
            {
                if (bExists)
                {
                    conn.Update(bookmark);
                }
                else
                {
                    // A new bookmark without an Id gets a fresh GUID string. The caller sees it on
                    // the returned object, because the same instance is returned.
                    if (bookmark.Id == null)
                    {
                        bookmark.Id = Guid.NewGuid().ToString();
                    }
                    conn.Insert(bookmark);
                }
                return bookmark;
            });
        }

        public void DeleteById(object id)
        {
            // ById throws IdentifierDoesNotExistsException when the id is missing or belongs to
            // another user, so nothing is deleted in that case.
            var bkm = ById(id);
            db.Transaction(conn => conn.Delete(bkm));
        }

        public void Delete(Bookmark bookmark)
        {
            // Unlike DeleteById, this deletes the given object directly through OpenConnection
            // rather than Transaction, with no lookup first. The result of the affected-row
            // comparison is not returned.
            db.OpenConnection<bool>(conn =>
            {
                return conn.Delete(bookmark) == 1;
            });
        }

        #endregion
        
    }
}
