/*
 * Splits a list into pages numbered from 1, with PerPage items per page.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 一覧をページに分ける
/// </summary>
public class Paginator<T> {
    List<T> data;

    public Paginator(List<T> data, int perPage, int page) {
        this.data = data;
        PerPage = perPage;
        Page = page;
    }

    public int Page { get; set; }
    public int PerPage { get; set; }

    public List<T> GetPaginatedData() {
        // For example, Page 2 with PerPage 5 skips 5 items and returns items 5 to 9.
        return data.Skip((Page - 1) * PerPage).Take(PerPage).ToList();
    }

    public bool hasPreviousPage() {
        return Page > 1;
    }

    public bool hasNextPage() {
        // With Page 2, PerPage 5 and 10 items, 10 < 10 is false, so there is no next page.
        return Page * PerPage < data.Count;
    }
}
