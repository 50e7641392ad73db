/*
 * Reads and saves categories, with each operation offered both blocking and as a Task; saving
 * hands back a Category rather than returning nothing.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Services
{
    public interface ICategoriesService:IService
    {
        List<Category> GetCategories();

        Task<List<Category>> GetCategoriesAsync();

        Category SaveCategory(Category category);

        Task<Category> SaveCategoryAsync(Category category);


    }
}
